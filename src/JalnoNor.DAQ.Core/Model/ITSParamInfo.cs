/*
 * Holds configuration values for an ITS-type device as plain get/set properties over private
 * fields. Nothing is validated, and unset members keep language defaults: strings null, ints zero,
 * bools false.
 */
namespace JalnoNor.DAQ.Core.Model
{
    public class ITSParamInfo
    {
        private string manufacturer;
        private int perSize;
        private bool isCompressed;
        private int compressedSize;
        private int listenPort;
        private bool isIPC;
        private bool isDownPlate;
        private bool isDownImg;
        private string _isOsd;
        private string oSDSize;

        public string Manufacturer { get => manufacturer; set => manufacturer = value; }
        public int PerSize { get => perSize; set => perSize = value; }
        public bool IsCompressed { get => isCompressed; set => isCompressed = value; }
        /// <summary>
        /// Nothing ties CompressedSize to IsCompressed, so either can be set without the other.
        /// </summary>
        public int CompressedSize { get => compressedSize; set => compressedSize = value; }
        public int ListenPort { get => listenPort; set => listenPort = value; }
        public bool IsIPC { get => isIPC; set => isIPC = value; }
        public bool IsDownPlate { get => isDownPlate; set => isDownPlate = value; }
        public bool IsDownImg { get => isDownImg; set => isDownImg = value; }
        /// <summary>
        /// Unlike the other flags, isOsd holds text rather than a bool, so callers compare strings;
        /// it reads null until set.
        /// </summary>
        public string isOsd { get => _isOsd; set => _isOsd = value; }
        public string OSDSize { get => oSDSize; set => oSDSize = value; }
    }
}
