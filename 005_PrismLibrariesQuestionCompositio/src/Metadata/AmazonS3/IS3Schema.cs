/*
 * Schema for an Amazon S3 source, given as a list of field names.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Metadata.AmazonS3
{
    public interface IS3Schema
    {
        List<string> Fields { get;}
    }
}
