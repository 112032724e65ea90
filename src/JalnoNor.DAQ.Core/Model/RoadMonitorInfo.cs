/*
 * Describes one monitoring point as plain get/set properties over private fields, with no
 * validation or defaults beyond the language's own.
 */
namespace JalnoNor.DAQ.Core.Model
{
    public class RoadMonitorInfo
    {
        private string _id;
        private string _code;
        private string _name;
        private string _type;
        private string _orgId;
        private double _longitude;
        private double _latitude;
        private int _sortNumber;
        private string _mappingId;
        private string _roadCode;

        /// <summary>
        /// Property names are lower case, so any code that matches these members by name must use
        /// that exact case.
        /// </summary>
        public string id { get => _id; set => _id = value; }
        public string code { get => _code; set => _code = value; }
        public string name { get => _name; set => _name = value; }
        public string type { get => _type; set => _type = value; }
        public string orgId { get => _orgId; set => _orgId = value; }
        /// <summary>
        /// Coordinates are stored as given with no range check; an unset record reads 0.0 for both.
        /// </summary>
        public double longitude { get => _longitude; set => _longitude = value; }
        public double latitude { get => _latitude; set => _latitude = value; }
        public int sortNumber { get => _sortNumber; set => _sortNumber = value; }
        public string mappingId { get => _mappingId; set => _mappingId = value; }
        public string roadCode { get => _roadCode; set => _roadCode = value; }
    }
}
