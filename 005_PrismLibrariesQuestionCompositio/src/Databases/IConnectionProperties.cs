/*
 * Declares the base connection settings: a provider name and a culture.
 */
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IConnectionProperties {
        string Provider { get; set; }
        CultureInfo Culture { get; set; }
    }
}
