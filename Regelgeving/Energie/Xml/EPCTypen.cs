namespace Regelgeving.Energie.Xml {

    // the types of the monitoring file that EPC.cs names; no caller fills them
    public partial class EPCEPCObject {
    }

    public partial class EPCEPCSurvey {
    }

    public partial class Version {
    }

    public partial class Country {
    }

    public partial class Application {
    }

    public partial class Improvement {
    }
}
