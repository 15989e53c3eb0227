/*
 * Base class for scale-header plugins, which parse and build the header part of a frame. A
 * subclass sets _scaleType, and ScaleManager creates it through the parameterless constructor and
 * keys it by that type in lower case.
 */
using DralaRex.Utility;

namespace DralaRex.ScaleManager.ProcessesData.ScaleHeader
{
    public abstract class AbstractProcessesScaleHeader : IProcessesScaleHeader, IProcessesData
    {
        protected string _scaleType;    //衡器类型

        #region 构造函数
        public AbstractProcessesScaleHeader()
        {

        }
        #endregion

        #region ScaleType
        public string ScaleType
        {
            get { return _scaleType; }
        }
        #endregion

        #region IProcessesData 成员

        public abstract bool ProcessesData(byte[] data, ref ScaleInfo scaleInfo, out IStruct dataStruct, out byte[] outdata);
        public abstract bool SendData(IStruct dataStruct, int dataLength, out byte[] outdata);

        #endregion
    }
}
