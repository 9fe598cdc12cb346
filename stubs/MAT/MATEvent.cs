// Stand-in for the MobileAppTracker (MAT) SDK's event: a named event with the fields the game
// fills in (revenue, currency, reference id, receipt, level, content).
namespace MATSDK
{
    public class MATEvent
    {
        public MATEvent(string name)
        {
            this.name = name;
        }

        public string name;
        public double? revenue;
        public string currencyCode;
        public string advertiserRefId;
        public string receipt;
        public int? level;
        public string contentType;
        public string contentId;

        public override string ToString()
        {
            return string.Format("{0} (revenue {1} {2}, ref {3}, level {4}, {5} {6})", name, revenue, currencyCode, advertiserRefId, level, contentType, contentId);
        }
    }
}
