/*
 * Holds one registry row for a scale as plain get-and-set properties with no checks of their own.
 */
namespace DralaRex.Utility
{
    /// <summary>
    /// One scale of the registry: the row that ScaleInfoManager reads and writes, handed to the
    /// plugins with each upload.
    /// </summary>
    public class ScaleInfo
    {
        /// <summary>
        /// The key by which ScaleInfoManager finds, modifies and deletes a row, as the tests show.
        /// </summary>
        private string _id;
        /// <summary>
        /// The scale's number, which the tests show must be unique across all stores.
        /// </summary>
        private int _scaleID;
        /// <summary>
        /// The tests show that IP and MAC need be unique only within one StoreID.
        /// </summary>
        private string _scaleIP;
        private string _scaleMac;
        private string _scaleName;
        /// <summary>
        /// Matched against a plugin's scale type in any letter case, per the ScaleManager tests.
        /// </summary>
        private string _scaleType;
        private int _storeID;
        /// <summary>
        /// False unless set; the tests show it round-trips through the saved file.
        /// </summary>
        private bool _saveChangePriceFlow;

        #region 属性
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int ScaleID
        {
            get
            {
                return _scaleID;
            }
            set
            {
                _scaleID = value;
            }
        }

        public string ScaleIP
        {
            get
            {
                return _scaleIP;
            }
            set
            {
                _scaleIP = value;
            }
        }

        public string ScaleMac
        {
            get
            {
                return _scaleMac;
            }
            set
            {
                _scaleMac = value;
            }
        }

        public string ScaleName
        {
            get
            {
                return _scaleName;
            }
            set
            {
                _scaleName = value;
            }
        }

        public string ScaleType
        {
            get
            {
                return _scaleType;
            }
            set
            {
                _scaleType = value;
            }
        }

        public int StoreID
        {
            get
            {
                return _storeID;
            }
            set
            {
                _storeID = value;
            }
        }

        public bool SaveChangePriceFlow
        {
            get
            {
                return _saveChangePriceFlow;
            }
            set
            {
                _saveChangePriceFlow = value;
            }
        }
        #endregion
    }
}
