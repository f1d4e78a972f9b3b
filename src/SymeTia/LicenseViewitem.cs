namespace SymeTia
{
	/// <summary>
	/// Generieke Class voor het inladen van Licenses
	/// </summary>
	public class LicenseViewitem
    {

        /// <summary>
        /// De te tonen tekst boven deze regel
        /// </summary>
        public string Caption { get; set; }


        /// <summary>
        /// Optie waarde voor aanvinken opties in aan te maken product
        /// </summary>
        public int Tag { get; set; }

        /// <summary>
        /// Bepaalt of deze regel geactiveerd mag worden
        /// </summary>
        public bool Enabled { get; set; }


        /// <summary>
        /// Bepaalt of deze regel geselecteerd is
        /// </summary>
        public bool Checked { get; set; }


        /// <summary>
        /// Plaats waar het te gebruiken image staat
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Bepaalt of de cursor op deze regel mag staan, standaard true
        /// </summary>
        public bool HitTest { get; set; } = true;


        /// <summary>
        /// Groepnaam voor inladen van licenseregels
        /// </summary>
        public string Groupname { get; set; }


        /// <summary>
        /// Prijs van deze licenseregel
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// Optioncode van deze licenseregel
        /// </summary>
        public int Option { get; set; }

    }
}
