using System;
using System.Collections.Generic;

namespace ScreenMenuNet
{
    /// <summary>
    /// 开关: one SWITCH block, its states and the system variables it reads and writes.
    /// </summary>
    [Serializable]
    public class SwitchData
    {
        /// <summary>
        /// 开关状态
        /// </summary>
        private List<SwitchStatus> m_status = new List<SwitchStatus>();
        /// <summary>
        /// 当前状态位置
        /// </summary>
        private int m_nCurrentStatusIndex;

        /// <summary>
        /// 开关 ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 读取状态的系统变量
        /// </summary>
        public string CmdGet { get; set; }
        /// <summary>
        /// 写入状态的系统变量
        /// </summary>
        public string CmdSet { get; set; }

        /// <summary>
        /// 添加状态
        /// </summary>
        public void Add(int nIndex, string sId, string sDesc)
        {
            m_status.Add(new SwitchStatus { Index = nIndex, Id = sId, Desc = sDesc });
        }

        /// <summary>
        /// Position of the current state. With GET it is the state whose Index is the variable's
        /// value; setting it past the last state comes back to the first, and with SET writes the
        /// new state's Index to the variable.
        /// </summary>
        public int CurrentStatusIndex
        {
            get
            {
                if (!string.IsNullOrEmpty(CmdGet))
                {
                    int nValue = Convert.ToInt32(ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable(CmdGet));
                    int nPos = m_status.FindIndex(s => s.Index == nValue);
                    if (nPos >= 0)
                        return nPos;
                }
                return m_nCurrentStatusIndex;
            }
            set
            {
                m_nCurrentStatusIndex = value < m_status.Count ? value : 0;
                if (!string.IsNullOrEmpty(CmdSet) && m_status.Count > 0)
                    ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable(CmdSet, m_status[m_nCurrentStatusIndex].Index);
            }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public SwitchStatus CurrentStatus
        {
            get { return m_status[CurrentStatusIndex]; }
        }
    }
}
