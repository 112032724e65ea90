/*
 * Carries one vehicle record as plain get/set properties over private fields: location codes,
 * plate and vehicle attributes, an access time and several image URLs. Every member is a string,
 * including speed, length and time. Nothing converts, checks or links one member to another, so
 * any value may be null or in any format until the code that fills the record sets it.
 */
namespace JalnoNor.DAQ.Core.Model
{
    public class VehicleFieldInfo
    {
        private string guid;
        private string roadCode;
        private string channelCode;
        private string deviceCode;
        private string plateNumber;
        private string plateColor;
        private string plateType;
        private string vehicleColor;
        private string vehicleType;
        private string vehicleSpeed;
        private string vehicleLength;
        private string directionType;
        private string vehicleBrand;
        private string vehicleSubBrand;
        private string vehicleNK;
        private string vehicleBelong;
        private string peccancyType;
        private string accessTime;
        private string panoramaImgUrl3;
        private string panoramaImgUrl2;
        private string panoramaImgUrl1;
        private string panoramaImgUrl;
        private string featureImgUrl;
        private string featureImgUrl1;
        private string featureImgUrl2;

        /// <summary>
        /// Holds text rather than a System.Guid value, and no format is checked, so uniqueness
        /// depends entirely on whoever assigns it.
        /// </summary>
        public string Guid { get => guid; set => guid = value; }
        public string RoadCode { get => roadCode; set => roadCode = value; }
        public string ChannelCode { get => channelCode; set => channelCode = value; }
        public string DeviceCode { get => deviceCode; set => deviceCode = value; }
        public string PlateNumber { get => plateNumber; set => plateNumber = value; }
        public string PlateColor { get => plateColor; set => plateColor = value; }
        public string PlateType { get => plateType; set => plateType = value; }
        public string VehicleColor { get => vehicleColor; set => vehicleColor = value; }
        public string VehicleType { get => vehicleType; set => vehicleType = value; }
        /// <summary>
        /// Speed is kept as text, so it has no enforced unit or range, and callers must parse it
        /// before doing any arithmetic.
        /// </summary>
        public string VehicleSpeed { get => vehicleSpeed; set => vehicleSpeed = value; }
        /// <summary>
        /// Length is likewise text with no unit attached, so it must also be parsed before any
        /// comparison or calculation.
        /// </summary>
        public string VehicleLength { get => vehicleLength; set => vehicleLength = value; }
        public string DirectionType { get => directionType; set => directionType = value; }
        public string VehicleBrand { get => vehicleBrand; set => vehicleBrand = value; }
        public string VehicleSubBrand { get => vehicleSubBrand; set => vehicleSubBrand = value; }
        public string VehicleNK { get => vehicleNK; set => vehicleNK = value; }
        public string VehicleBelong { get => vehicleBelong; set => vehicleBelong = value; }
        public string PeccancyType { get => peccancyType; set => peccancyType = value; }
        /// <summary>
        /// Access time is stored as text with no enforced format; sorting these strings orders them
        /// as text, not by time.
        /// </summary>
        public string AccessTime { get => accessTime; set => accessTime = value; }
        /// <summary>
        /// Panorama URLs run from suffix 3 down to the unsuffixed one; each is set independently,
        /// and any of them may be null.
        /// </summary>
        public string PanoramaImgUrl3 { get => panoramaImgUrl3; set => panoramaImgUrl3 = value; }
        public string PanoramaImgUrl2 { get => panoramaImgUrl2; set => panoramaImgUrl2 = value; }
        public string PanoramaImgUrl1 { get => panoramaImgUrl1; set => panoramaImgUrl1 = value; }
        public string PanoramaImgUrl { get => panoramaImgUrl; set => panoramaImgUrl = value; }
        /// <summary>
        /// The three feature image URLs are the unsuffixed one, then 1 and 2. Like the panorama
        /// URLs, they are independent and may each be null.
        /// </summary>
        public string FeatureImgUrl { get => featureImgUrl; set => featureImgUrl = value; }
        public string FeatureImgUrl1 { get => featureImgUrl1; set => featureImgUrl1 = value; }
        public string FeatureImgUrl2 { get => featureImgUrl2; set => featureImgUrl2 = value; }
    }
}
