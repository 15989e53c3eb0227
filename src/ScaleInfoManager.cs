/*
 * Keeps the list of configured scales in a DataSet read from and written to an XML file beside the
 * entry assembly, and offers add, modify, delete, lookup and uniqueness checks on its first table.
 * List must run first: it loads the file and makes Id the primary key, which every later Rows.Find
 * call needs. Add, Modify and Delete change only the in-memory table and commit row state with
 * AcceptChanges; nothing reaches disk until Save writes the whole DataSet back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Data;
using DralaRex.Utility;

namespace DralaRex.ScaleManager
{
    public class ScaleInfoManager
    {
        /// <summary>
        /// Holds a single table of scales; every member works on Tables[0], so none of them works
        /// before List has loaded it.
        /// </summary>
        private System.Data.DataSet _dataSet;
        private string _ScaleInfoFullPath;
        private string _SchemaFullPath;

        public DataTable Table
        {
            get { return _dataSet.Tables[0]; } 
        }

        public ScaleInfoManager()
        {
            _dataSet = new DataSet();
            // The working file and the template under the Schema folder are both resolved against
            // the entry executable's directory, not the current working directory.
            _ScaleInfoFullPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ScaleInfo.xml");
            _SchemaFullPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Schema", "ScaleInfo.xml");
        }

        #region ListScaleInfo
        public bool List()
        {
            try
            {
                // On first run the working file does not exist yet and is created as a copy of the
                // template, so a missing template makes List fail.
                if (!File.Exists(_ScaleInfoFullPath))
                {
                    File.Copy(_SchemaFullPath,_ScaleInfoFullPath);
                }

                _dataSet.ReadXml(_ScaleInfoFullPath, System.Data.XmlReadMode.ReadSchema);
                // Without this key Rows.Find in Modify, Delete and GetCurrentScaleInfo has no key
                // to search by, and Add gains duplicate-Id rejection from it.
                _dataSet.Tables[0].PrimaryKey = new DataColumn[] { 
                    _dataSet.Tables[0].Columns["Id"]                    
                };  
     
                return true;
            }
            catch (System.Exception )
            {
                // Any failure, whether the copy, the read or a missing Id column, is reported only
                // as false, with the exception discarded.
                return false;
            }
        }
        #endregion

        #region SaveScaleInfo
        public bool Save()
        {
            try
            {
                // The schema is written with the data, so the next List call with ReadSchema
                // restores the same column types.
                _dataSet.WriteXml(_ScaleInfoFullPath, System.Data.XmlWriteMode.WriteSchema);
                return true;
            }
            catch (System.Exception )
            {
                return false;
            }
        }
        #endregion

        #region AddScaleInfo
        public bool Add(ScaleInfo scaleInfo)
        {
            DataRow newRow = _dataSet.Tables[0].NewRow();           
            newRow["Id"] = scaleInfo.Id;
            newRow["ScaleID"] = scaleInfo.ScaleID;
            newRow["ScaleIP"] = scaleInfo.ScaleIP;
            newRow["ScaleMac"] = scaleInfo.ScaleMac; 
            newRow["ScaleName"] = scaleInfo.ScaleName;
            newRow["ScaleType"] = scaleInfo.ScaleType;
            newRow["StoreID"] = scaleInfo.StoreID;
            newRow["SaveChangePriceFlow"] = scaleInfo.SaveChangePriceFlow;            
            // Because Id is the primary key, adding a second row with an existing Id throws a
            // ConstraintException here instead of returning false.
            _dataSet.Tables[0].Rows.Add(newRow);
            _dataSet.AcceptChanges();
            return true;
        }
        #endregion

        #region ModifyScaleInfo
        public bool Modify(ScaleInfo scaleInfo)
        {
            // Expects a row with this Id; Find returns null otherwise and the first assignment
            // throws.
            DataRow findRow = _dataSet.Tables[0].Rows.Find(scaleInfo.Id);        
            findRow["Id"] = scaleInfo.Id;
            findRow["ScaleID"] = scaleInfo.ScaleID;
            findRow["ScaleIP"] = scaleInfo.ScaleIP;
            findRow["ScaleMac"] = scaleInfo.ScaleMac;
            findRow["ScaleName"] = scaleInfo.ScaleName;
            findRow["ScaleType"] = scaleInfo.ScaleType;
            findRow["StoreID"] = scaleInfo.StoreID;
            findRow["SaveChangePriceFlow"] = scaleInfo.SaveChangePriceFlow;
            _dataSet.AcceptChanges();
            return true;
        }
        #endregion

        #region DeleteScaleInfo
        public bool Delete(ScaleInfo scaleInfo)
        {
            // Same precondition as Modify: a missing Id gives a null row, which Remove cannot
            // accept.
            DataRow findRow = _dataSet.Tables[0].Rows.Find(scaleInfo.Id);
            _dataSet.Tables[0].Rows.Remove(findRow);
            _dataSet.AcceptChanges();
            return true;
        }
        #endregion
        #region GetCurrentScaleInfo
        public ScaleInfo GetCurrentScaleInfo(string scaleInfoId)
        {
            ScaleInfo scaleInfo = new ScaleInfo();
            DataRow r = _dataSet.Tables[0].Rows.Find(scaleInfoId);
            scaleInfo.Id = r["Id"].ToString();
            // Numeric columns are read through ToString and Convert, so an empty or non-numeric
            // cell makes this conversion throw.
            scaleInfo.ScaleID = Convert.ToInt32(r["ScaleID"].ToString());
            scaleInfo.ScaleIP = r["ScaleIP"].ToString();
            scaleInfo.ScaleMac = r["ScaleMac"].ToString();
            scaleInfo.ScaleName = r["ScaleName"].ToString();
            scaleInfo.ScaleType = r["ScaleType"].ToString();
            scaleInfo.StoreID = Convert.ToInt32(r["StoreID"].ToString());
            scaleInfo.SaveChangePriceFlow = Convert.ToBoolean(r["SaveChangePriceFlow"]);
            return scaleInfo;
        }
        #endregion

        #region CheckScaleIP
        /// <summary>
        /// Returns true when no other scale, meaning a row with a different Id, in the same store
        /// already uses this IP; the scale's own row is excluded so it can be re-saved unchanged.
        /// </summary>
        public bool CheckScaleIP(ScaleInfo scaleInfo)
        {
            string strRowFilter = "Id <>'" + EscapeFilterValue(scaleInfo.Id) + "' AND ScaleIP = '" + EscapeFilterValue(scaleInfo.ScaleIP) + "'" + "  AND StoreID = "+scaleInfo.StoreID.ToString();
            DataRow[] arrRow = _dataSet.Tables[0].Select(strRowFilter);

            if (arrRow.Length > 0)
            {
                return false;
            }
            else
            {
                return true;
            }      
        }
        #endregion

        #region CheckScaleMac
        /// <summary>
        /// Same rule as CheckScaleIP, applied to the MAC address within one store.
        /// </summary>
        public bool CheckScaleMac(ScaleInfo scaleInfo)
        {
            string strRowFilter = "Id <>'" + EscapeFilterValue(scaleInfo.Id) + "' AND ScaleMac = '" + EscapeFilterValue(scaleInfo.ScaleMac) + "'" + "  AND StoreID = " + scaleInfo.StoreID.ToString();
            DataRow[] arrRow = _dataSet.Tables[0].Select(strRowFilter);

            if (arrRow.Length > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region CheckScaleNo
        /// <summary>
        /// Unlike the IP and MAC checks, this filter has no StoreID clause, so a scale number must
        /// be unique across all stores.
        /// </summary>
        public bool CheckScaleNo(ScaleInfo scaleInfo)
        {
            string strRowFilter = "Id <>'" + EscapeFilterValue(scaleInfo.Id) + "' AND ScaleID = '" + scaleInfo.ScaleID + "'";
            DataRow[] arrRow = _dataSet.Tables[0].Select(strRowFilter);

            if (arrRow.Length > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion        

        #region EscapeFilterValue
        /// <summary>
        /// Doubles single quotes so a value cannot close the quoted literal in a RowFilter
        /// expression; "a'b" becomes "a''b".
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
