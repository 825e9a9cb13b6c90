namespace RevitDBBImport
{
    public partial class converteer
    {
        public partial class FamilyNameOpbouw
        {
            /// <summary> Een nieuwe opbouw met de standaardindeling (NLRS: bouwnaam, categorie, code en type), zoals de navigatorinstellingen haar terugzetten. </summary>
            public static FamilyNameOpbouw BouwnaamCategorieCodeEnType => new FamilyNameOpbouw();
        }
    }
}
