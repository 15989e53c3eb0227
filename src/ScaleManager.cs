/*
 * Routes frames from scales through pluggable header and data processors chosen by scale type. The
 * constructor finds concrete direct subclasses of the two abstract processor classes in the
 * configured assemblies and indexes them by ScaleType in lower case. ProcessesRecvData must run
 * first: it records the scale type and fills one shared DataStruct with the parsed header, parsed
 * data and a short hash. InsertData, GenerateSequenceNumber and GetSendData then read that stored
 * state, so each instance handles one frame at a time. GetSendData builds the reply as header,
 * then data, then a two-byte CRC.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using DralaRex.Utility;
using DralaRex.SequenceNumberManager;
using DralaRex.ScaleManager.ProcessesData;
using PRIRONOR.Framework.LogManager;
using DralaRex.ScaleManager.ProcessesData.ScaleHeader;
using DralaRex.ScaleManager.ProcessesData.ScaleData;

namespace DralaRex.ScaleManager
{
    /// <summary>
    /// Carries one received frame between calls: the header and data parsed by the plugins, the
    /// scale it came from and a hash of the data plugin's output.
    /// </summary>
    public class DataStruct : IStruct
    {
        private IScaleHeaderStruct _scaleHeaderStruct;
        private IScaleDataStruct _scaleDataStruct;
        private ScaleInfo _scaleInfo;
        private string _hash;

        #region IStruct 成员

        public string Hash
        {
            get
            {
                return _hash;
            }
            set
            {
                _hash = value;
            }
        }

        public IScaleHeaderStruct ScaleHeaderStruct
        {
            get
            {
                return _scaleHeaderStruct;
            }
            set
            {
                _scaleHeaderStruct = value;
            }
        }

        public IScaleDataStruct ScaleDataStruct
        {
            get
            {
                return _scaleDataStruct;
            }
            set
            {
                _scaleDataStruct = value;
            }
        }

        public ScaleInfo ScaleInfo
        {
            get
            {
                return _scaleInfo;
            }
            set
            {
                _scaleInfo = value;
            }
        }
        #endregion
    }

    public class ScaleManager
    {
        /// <summary>
        /// Keys are the plugins' ScaleType in lower case, so lookups must lower-case the scale's
        /// type as ProcessesRecvData does.
        /// </summary>
        private Dictionary<string, AbstractProcessesScaleHeader> _processesScaleHeaderList;
        private Dictionary<string, AbstractProcessesScaleData> _processesScaleDataList;
        /// <summary>
        /// Reused for every frame, so each ProcessesRecvData call overwrites what the previous
        /// frame stored.
        /// </summary>
        private DataStruct _recvDataStruct;
        /// <summary>
        /// Set only by ProcessesRecvData; the other public methods index the plugin dictionaries
        /// with it.
        /// </summary>
        private string _scaleType;

        #region 构造函数
        public ScaleManager(IGenerateSequenceNumber sequenceNumberManager, IDatabase databaseManager)
        {
            _processesScaleHeaderList = new Dictionary<string, AbstractProcessesScaleHeader>();
            GetScaleHeaderList();
            _processesScaleDataList = new Dictionary<string, AbstractProcessesScaleData>();
            GetScaleDataList(sequenceNumberManager, databaseManager);
            _recvDataStruct = new DataStruct();
        }
        #endregion
        #region 初始化衡器业务文件
        private void GetScaleHeaderList()
        {
            foreach (Assembly a in ApplicationSettings.Instance.AssemblyList.Values)
            {
                Type[] types = a.GetTypes();
                foreach (Type t in types)
                {
                    // BaseType equality accepts only direct subclasses, so a class deriving from
                    // another concrete header plugin is not registered.
                    if (t.IsClass && !t.IsAbstract && t.BaseType == typeof(AbstractProcessesScaleHeader))
                    {
                        // Created through the public parameterless constructor.
                        AbstractProcessesScaleHeader processesScaleHeader
                            = (AbstractProcessesScaleHeader)Assembly.Load(t.Assembly.FullName).CreateInstance(t.FullName);
                        // Plugins with an empty ScaleType are skipped, and when two plugins share
                        // a type, ignoring case, the first one found wins.
                        if (!string.IsNullOrEmpty(processesScaleHeader.ScaleType) && !_processesScaleHeaderList.ContainsKey(processesScaleHeader.ScaleType.ToLower()))
                        {
                            _processesScaleHeaderList.Add(processesScaleHeader.ScaleType.ToLower(), processesScaleHeader);
                        }
                    }
                }
            }
        }

        private void GetScaleDataList(IGenerateSequenceNumber sequenceNumberManager, IDatabase databaseManager)
        {
            // Passed to each data plugin's constructor in this order, matching the
            // AbstractProcessesScaleData constructor.
            object[] args = new object[] { 
                sequenceNumberManager, //单号生成管理类
                databaseManager  //数据库操作类      
            };

            foreach (Assembly a in ApplicationSettings.Instance.AssemblyList.Values)
            {
                Type[] types = a.GetTypes();
                foreach (Type t in types)
                {
                    if (t.IsClass && !t.IsAbstract && t.BaseType == typeof(AbstractProcessesScaleData))
                    {
                        // The args array makes CreateInstance pick a constructor taking the
                        // sequence number manager and the database manager.
                        AbstractProcessesScaleData processesScaleData
                            = (AbstractProcessesScaleData)Assembly.Load(t.Assembly.FullName).CreateInstance(t.FullName, false,                               
                               BindingFlags.Default, null, args, null, null);
                               

                        if (!string.IsNullOrEmpty(processesScaleData.ScaleType) && !_processesScaleDataList.ContainsKey(processesScaleData.ScaleType.ToLower()))
                        {
                            _processesScaleDataList.Add(processesScaleData.ScaleType.ToLower(), processesScaleData);
                        }
                    }
                }
            }
        }


        #endregion
        #region 处理衡器数据
        public bool ProcessesRecvData(byte[] recvbuff, MTUtility.TransMode transMode, ref ScaleInfo scaleInfo)
        {            
            // A new ScaleInfo has no ScaleType, so ToLower below throws for it.
            if (scaleInfo == null)
            {
                scaleInfo = new ScaleInfo();                
            }
            _recvDataStruct.ScaleInfo = scaleInfo;
            // Both dictionary lookups below throw KeyNotFoundException when no plugin is
            // registered for this type.
            _scaleType = scaleInfo.ScaleType.ToLower();
            MTLogger.WriteLog("Process Scale Header", LogLevel.Information);
            IStruct outStruct;
            byte[] outBuff;
            //处理衡器头部数据
            if (!_processesScaleHeaderList[_scaleType].ProcessesData(recvbuff, ref scaleInfo, out outStruct, out outBuff))
            {
                MTLogger.WriteLog("Process Scale Header Fail", LogLevel.Information);
                return false;
            }
            // The header plugin's output buffer replaces recvbuff, so the data plugin only sees
            // what the header plugin passes on.
            _recvDataStruct.ScaleHeaderStruct = (IScaleHeaderStruct)outStruct;
            recvbuff = outBuff;
            //处理衡器数据
            MTLogger.WriteLog("Process Scale Data", LogLevel.Information);
            if (!_processesScaleDataList[_scaleType].ProcessesData(recvbuff, ref scaleInfo, out outStruct, out outBuff))
            {
                MTLogger.WriteLog("Process Scale Data Fail", LogLevel.Information);
                return false;
            }
            _recvDataStruct.ScaleDataStruct = (IScaleDataStruct)outStruct;
            // The hash is the last four hex digits of the data plugin's output, i.e. its last two
            // bytes: output ending 0x1A 0x2B gives "1A2B". Fewer than two bytes makes Substring
            // throw.
            _recvDataStruct.Hash = BitConverter.ToString(outBuff).Replace("-", "");
            _recvDataStruct.Hash = _recvDataStruct.Hash.Substring(_recvDataStruct.Hash.Length-4, 4);
            return true;
        }
        #endregion

        #region 向数据库中写数据
        /// <summary>
        /// Uses the data parsed and the scale type stored by the last ProcessesRecvData call.
        /// </summary>
        public bool InsertData(ScaleInfo scaleInfo, string sequenceNumber, ref string display)
        {
            return _processesScaleDataList[_scaleType].InsertData(_recvDataStruct, sequenceNumber, scaleInfo, ref display);
        }
        #endregion

        #region 得到衡器要发送的数据
        public bool GetSendData(MTUtility.TransMode transMode, ScaleInfo scaleInfo, ref byte[] sendData, ref int sendCount)
        {
            //组合衡器数据
            MTLogger.WriteLog("Process Scale Send Data", LogLevel.Information);
            byte[] dataBuff;
            // The data part is built first because the header plugin is given its length.
            if (!_processesScaleDataList[_scaleType].SendData(_recvDataStruct.ScaleDataStruct, 0, out dataBuff))
            {
                MTLogger.WriteLog("Process Scale Send Data Fail", LogLevel.Information);
                return false;
            }

            MTLogger.WriteLog("Process Scale Header Send Data", LogLevel.Information);
            byte[] headerBuff;
            //组合衡器头部
            if (!_processesScaleHeaderList[_scaleType].SendData(_recvDataStruct.ScaleHeaderStruct, dataBuff.Length, out headerBuff))
            {
                MTLogger.WriteLog("Process Scale Header Send Data Fail", LogLevel.Information);
                return false;
            }

            // Two extra bytes at the end are reserved for the CRC.
            byte[] tempbuffer = new byte[headerBuff.Length+dataBuff.Length+2];
            headerBuff.CopyTo(tempbuffer, 0);
            dataBuff.CopyTo(tempbuffer, headerBuff.Length);
            // If header and data are both empty only the two CRC bytes exist and they stay zero.
            if (tempbuffer.Length > 2)
            {
                //CRC校验
                byte[] temp = new byte[tempbuffer.Length-3];
                // The CRC covers every byte except the first and the two CRC bytes; with a 5-byte
                // header and 10 data bytes the buffer has 17 bytes and indices 1 to 14 are
                // checksummed.
                for (int i = 0; i < temp.Length; i++)
                {
                    temp[i] = tempbuffer[i + 1];
                }
                ushort crc = MTUtility.CalcCRC16(temp, (tempbuffer.Length - 3));
                byte[] crcTemp = BitConverter.GetBytes(crc);
                // GetBytes follows machine byte order; on a little-endian host crcTemp[1] is the
                // high byte, so the CRC is written high byte first.
                tempbuffer[tempbuffer.Length - 2] = crcTemp[1];
                tempbuffer[tempbuffer.Length - 1] = crcTemp[0];
            }
            // sendData must already be at least as long as the frame; CopyTo throws otherwise.
            tempbuffer.CopyTo(sendData, 0);
            sendCount = tempbuffer.Length;
            return true;
        }
        #endregion

        #region 生成单号
        public string GenerateSequenceNumber(ScaleInfo scaleInfo)
        {
            MTLogger.WriteLog("Generate SequenceNumber", LogLevel.Information);
            // Passes the data parsed by the last ProcessesRecvData call to the data plugin for its
            // scale type.
            return _processesScaleDataList[_scaleType].GenerateSequenceNumber(_recvDataStruct.ScaleDataStruct, scaleInfo);
        }
        #endregion
    }
}
