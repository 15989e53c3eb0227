namespace DralaRex.Utility
{
    public class MTUtility
    {
        #region TransMode
        public enum TransMode
        {
            Tcp
        }
        #endregion

        #region CalcCRC16
        /// <summary>
        /// CRC-16/XMODEM over the first length bytes: polynomial 0x1021, initial value 0, not
        /// reflected, no final xor; "123456789" gives 0x31C3.
        /// </summary>
        public static ushort CalcCRC16(byte[] data, int length)
        {
            ushort crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
        #endregion
    }
}
