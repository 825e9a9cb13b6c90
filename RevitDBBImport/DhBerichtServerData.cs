
/*
 * Holds a base file name and a template directory as two plain settable strings. Both start as
 * null and are never validated here.
 */
namespace RevitDBBImport
{
    public class DhBerichtServerData
    {
        private string mBestandsnaamBasis;
        private string mTemplateDirectory;

        public DhBerichtServerData()
        {
        }

        public string BestandsnaamBasis
        {
            get { return mBestandsnaamBasis; }
            set { mBestandsnaamBasis = value; }
        }

        public string TemplateDirectory
        {
            get { return mTemplateDirectory; }
            set { mTemplateDirectory = value; }
        }
    }
}
