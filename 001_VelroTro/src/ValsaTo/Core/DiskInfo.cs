namespace ValsaTo.Core
{
    public class DiskInfo
    {
        public string VendorId { get; set; }
        public string ProductId { get; set; }
        public string SerialNumber { get; set; }
        
        /// <summary>
        /// Parts are joined in the order vendor, serial, product with no separator, and null or
        /// empty parts are skipped. Reordering changes every identifier already produced.
        /// </summary>
        public string GetUUID()
        {
            var uuid = "";
            if (!string.IsNullOrEmpty(VendorId)) uuid += VendorId;
            if (!string.IsNullOrEmpty(SerialNumber)) uuid += SerialNumber;
            if (!string.IsNullOrEmpty(ProductId)) uuid += ProductId;
            
            return uuid;
        }
    }

    public struct DiskInfo2
    {
        private readonly string _model;
        private readonly string _windowsDateInstall;

        public DiskInfo2(string model, string windowsDateInstall)
        {
            _model = model;
            _windowsDateInstall = windowsDateInstall;
        }

        /// <summary>
        /// Model followed by install date with no separator; changing the order changes stored
        /// identifiers.
        /// </summary>
        public string GetUUID()
        {
            string uuid = string.Empty;
            if (!string.IsNullOrEmpty(_model)) uuid += _model;
            if (!string.IsNullOrEmpty(_windowsDateInstall)) uuid += _windowsDateInstall;
            
            return uuid;
        }
    }
}
