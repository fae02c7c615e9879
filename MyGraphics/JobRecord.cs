/*
 * Holds one recorded edit operation: its kind, one or two character positions, an update range and
 * untyped data payloads. Index and Range keep private copies of the values assigned to them, while
 * IndexAddtional, Data and RangeData keep the caller's references.
 */
using System;

namespace MyGraphics
{
    public class JobRecord
    {
        /// <summary>
        /// 存储 JobType
        /// </summary>
        private JobRecordTypes _jobType = JobRecordTypes.AddChar;
        public JobRecordTypes JobType
        {
            get
            {
                return _jobType;
            }
            set
            {
                _jobType = value;
            }
        }

        /// <summary>
        /// The setter stores value.Copy(), so later changes to the caller's CharIndex do not alter
        /// the record; assigning null fails because Copy is called on it.
        /// </summary>
        private CharIndex _ciIndex = null;
        public CharIndex Index
        {
            get
            {
                return _ciIndex;
            }
            set
            {
                _ciIndex = value.Copy();
            }
        }

        /// <summary>
        /// 存储 Index
        /// </summary>
        private CharIndex _ciIndexAddtional = null;
        /// <summary>
        /// Unlike Index, this stores the assigned reference itself, so the caller and the record
        /// share one object.
        /// </summary>
        public CharIndex IndexAddtional
        {
            get
            {
                return _ciIndexAddtional;
            }
            set
            {
                _ciIndexAddtional = value;
            }
        }

        /// <summary>
        /// 更新区域
        /// </summary>
        private UpdateRange _urRange = null;
        /// <summary>
        /// The setter copies the value, following the same rule as Index.
        /// </summary>
        public UpdateRange Range
        {
            get
            {
                return _urRange;
            }
            set
            {
                _urRange = value.Copy();
            }
        }

        /// <summary>
        /// 存储 操作的数据
        /// </summary>
        private object _objData = null;
        public object Data
        {
            get
            {
                return _objData;
            }
            set
            {
                _objData = value;
            }
        }

        /// <summary>
        /// Untyped like Data, so readers must know which type was stored for the given JobType.
        /// </summary>
        private object _objRangeData = null;
        public object RangeData
        {
            get
            {
                return _objRangeData;
            }
            set
            {
                _objRangeData = value;
            }
        }
    }
}
