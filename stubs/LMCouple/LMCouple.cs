// Stand-in for the host's licence manager, written for this project. No licence server is here:
// every licence check is refused, whatever is asked.
namespace torneTec.SystemDesk.Core
{
    public enum LicenseType { SystemDeskCore, SystemDeskCore2 }

    public class LicenseObject
    {
        internal LicenseObject(LicenseType type) => Type = type;

        public LicenseType Type { get; }

        /// <summary>Always refuses.</summary>
        public bool CheckLicense() => false;
    }

    public static class LMCouple
    {
        public static LicenseObject CreateOrGetLicense(LicenseType type, int count, bool wait) => new LicenseObject(type);

        public static void ReleaseAllExceptBaseLicense() { }
    }
}
