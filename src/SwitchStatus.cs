/*
 * Value type for one switch state: an index number, an Id and a description, each freely settable.
 */
using System;

namespace ScreenMenuNet
{
    [Serializable]
    public struct SwitchStatus
    {
        public int Index
        {
            get;
            set;
        }
        public string Id
        {
            get;
            set;
        }
        public string Desc
        {
            get;
            set;
        }
    }

}
