using System.Globalization;
using System.Threading;

namespace Prism.Runtime.Common.DateTime
{
    /// <summary>
    /// Classe associée à un type d'information
    /// </summary>
	public sealed class CInfoItem
	{
		/// <summary>
		/// Replaced by the constructor argument; the only constructor takes a culture, and
		/// DisplayName is read from it at once, so culture must not be null.
		/// </summary>
		private CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        private string displayName = string.Empty;
		
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="culture"></param>
		public CInfoItem(CultureInfo culture)
		{
			this.culture = culture;
			// The display name is captured once here, and ToString returns this cached name.
			displayName = culture.DisplayName;
		}

        /// <summary>
        /// Culture associée à l'objet
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
        }

        /// <summary>
        /// Renvoi la chaîne d'affichage pour le style
        /// </summary>
        /// <returns></returns>
        public override string ToString()
		{
			return displayName;
		}	

	}
}
