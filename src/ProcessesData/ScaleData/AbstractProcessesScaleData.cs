/*
 * Base class for scale-data plugins, which handle the data part of a frame for one scale type. It
 * holds the sequence number generator and database handle given to its constructor. Subclasses
 * parse the data part, build the reply data, generate a sequence number and insert received data.
 * ScaleManager creates each concrete subclass by reflection with exactly those two arguments and
 * files it under its ScaleType in lower case.
 */
using DralaRex.Utility;
using DralaRex.SequenceNumberManager;

namespace DralaRex.ScaleManager.ProcessesData.ScaleData
{
    public abstract class AbstractProcessesScaleData : IProcessesScaleData, IProcessesData
    {
        /// <summary>
        /// Must be set by the subclass to match, ignoring case, the header plugin of the same
        /// scale type.
        /// </summary>
        protected string _scaleType;    //衡器类型
        protected IGenerateSequenceNumber _sequenceNumberManager;   //单号管理器
        protected IDatabase _databaseManager;   //数据库管理器

        #region 构造函数
        /// <summary>
        /// Protected, so only subclasses call it; ScaleManager's reflection passes the generator
        /// and database objects in this order, so a subclass needs a constructor with this same
        /// parameter order.
        /// </summary>
        protected AbstractProcessesScaleData(IGenerateSequenceNumber sequenceNumberManager, IDatabase databaseManager)
        {
            _sequenceNumberManager = sequenceNumberManager;
            _databaseManager = databaseManager;
        }
        #endregion

        #region ScaleType
        public string ScaleType
        {
            get { return _scaleType; }
        }
        #endregion

        #region IProcessesScaleData 成员
        public abstract string GenerateSequenceNumber(IScaleDataStruct scaleData, ScaleInfo scaleInfo);
        public abstract bool InsertData(IStruct recvData, string sequenceNumber, ScaleInfo scaleInfo, ref string display);

        #endregion

        #region IProcessesData 成员
        public abstract bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata);
        public abstract bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata);

        #endregion
    }
}
