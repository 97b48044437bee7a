/*
 * Holds one screen menu file and builds it from either a text file or a binary snapshot.
 * LoadFromTextFile reads line by line, strips comments and quotes, sends each line by its shape to
 * the current section's handler, and finally nests submenu items through OnEndLoad. SaveToBinary
 * and LoadFromBinary store the object graph, with a binder that admits only this assembly's types
 * and a few framework types. Item classes call GetResource, GetSwitch, GetBmp and GetImage for
 * their texts and images, which come from a resource DLL and are cached. The host extension with
 * its two commands, and ScreenMenuData, live here too.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;

using ZwSoft.ZwCAD.ApplicationServices;

namespace ScreenMenuNet
{
    /// <summary>
    /// SaveToBinary writes every field not marked NonSerialized: the four data lists, the
    /// MenuTitle, FilePath and DllFile values, the version and the Bmps cache. The owner, the DLL
    /// handle and the WPF images are left out and rebuilt on demand.
    /// </summary>
    [Serializable]
    public class MenuFile
    {
        /// <summary>
        /// Left out of the binary form, so after LoadFromBinary it is null until the Menus property
        /// is assigned.
        /// </summary>
        [NonSerialized]
        private Menus m_menus;
        public Menus Menus
        {
            get
            {return m_menus;}
            set
            {m_menus = value;}
        }
        public MenuFile(Menus mg)
        {
            m_menus = mg;
            Init();
        }
        public MenuFile()
        {
            m_menus = null;
            Init();
        }
        /// <summary>
        /// Sets the DLL handle, image caches and version to their empty values. LoadFromBinary runs
        /// no constructor, so there the NonSerialized fields keep their type defaults, which match
        /// these, and the version is restored from the file.
        /// </summary>
        private void Init()
        {
            m_hDllInstance = IntPtr.Zero;
            m_wpfBmps = null;
            _sliderDownImage = null;
            _sliderUpImage = null;
            m_nMenuVersion = 0;
        }
        /// <summary>
        /// Frees the resource DLL only if LoadResourceDll loaded it; the handle stays open for the
        /// object's lifetime so GetBmp can load more bitmaps later.
        /// </summary>
        ~MenuFile()
        {
            if (IntPtr.Zero != m_hDllInstance)
            {
                Win32.FreeLibrary(m_hDllInstance);
                m_hDllInstance = IntPtr.Zero;
            }
        }
        /// <summary>
        /// 文件结构，保存  SCREEN类型
        /// </summary>
        private List<ScreenMenuData> m_screenMenu = new List<ScreenMenuData>();
        /// <summary>
        /// 弹出式菜单
        /// </summary>
        private List<ContextMenuData> m_contextMenu = new List<ContextMenuData>();
        /// <summary>
        /// 脚本或表达式
        /// </summary>
        private List<SwitchData> m_switches = new List<SwitchData>();
        /// <summary>
        /// 资源数据
        /// </summary>
        private List<ResourceData> m_resources = new List<ResourceData>();
        /// <summary>
        /// 包含 SCREEN类型
        /// </summary>
        public List<ScreenMenuData> ScreenMenu { get { return m_screenMenu; } }
        /// <summary>
        /// 弹出式菜单
        /// </summary>
        public List<ContextMenuData> ContextMenu { get { return m_contextMenu; } }
        /// <summary>
        /// 脚本或表达式
        /// </summary>
        public List<SwitchData> Switches { get { return m_switches; } }
        /// <summary>
        /// 资源数据
        /// </summary>
        public List<ResourceData> Resources { get { return m_resources; } }
        /// <summary>
        /// 获取菜单数据版本
        /// </summary>
        public int MenuVersion { get { return m_nMenuVersion; } }

        /// <summary>
        /// 序列化保存为二进制
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public bool SaveToBinary(string sFile)
        {
            // FileMode.Create replaces an existing file, and any exception while opening or
            // serializing becomes a false result.
            try
            {
                IFormatter formatter = new BinaryFormatter();
                using (Stream stream = new FileStream(sFile, FileMode.Create, FileAccess.Write))
                {
                    formatter.Serialize(stream, this);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 反序列化载入二进制文件
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public static MenuFile LoadFromBinary(string sFile)
        {
            try
            {
                // The binder limits which types the stream may create; a rejected type throws
                // SerializationException, which the catch below turns into null.
                IFormatter formatter = new BinaryFormatter { Binder = new MenuFileBinder() };
                using (Stream stream = new FileStream(sFile, FileMode.Open, FileAccess.Read))
                {
                    // The cast gives null when the stream's root is not a MenuFile; the restored
                    // lists keep their items, while Menus must be set again by the caller.
                    return formatter.Deserialize(stream) as MenuFile;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 反序列化时只允许菜单数据用到的类型
        /// </summary>
        private sealed class MenuFileBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the recorded assembly-qualified name first. If that fails and the
            /// assembly's simple name equals this assembly's, the type is looked up in the loaded
            /// assembly, so only the simple name has to match.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null)
                {
                    Assembly own = typeof(MenuFile).Assembly;
                    if (new AssemblyName(assemblyName).Name == own.GetName().Name)
                        type = own.GetType(typeName, false);
                }
                // An unresolved name and a type failing IsAllowed are both refused.
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("不允许的类型: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, nested arrays recursively.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // A generic type passes only if every type argument passes and then its open
                // definition does. For Dictionary<string, Bitmap>, string and Bitmap pass and
                // Dictionary`2 passes as a core-library System.Collections.Generic type.
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    type = type.GetGenericTypeDefinition();
                }
                // Any type from this assembly is accepted, compared by simple assembly name.
                if (type.Assembly.GetName().Name == typeof(MenuFile).Assembly.GetName().Name)
                    return true;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(IntPtr) ||
                    type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Bitmap))
                    return true;
                // Everything else must live in the same assembly as object and in
                // System.Collections.Generic or System.Collections.
                return type.Assembly == typeof(object).Assembly &&
                       (type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections");
            }
        }

        /// <summary>
        /// 菜单标题
        /// </summary>
        public string MenuTitle { get; private set; }
        /// <summary>
        /// 菜单文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 从文本文件导入数据
        /// </summary>
        /// <param name="sFile">文本文件路径</param>
        /// <returns></returns>
        public bool LoadFromTextFile(string sFile)
        {
            // FilePath is set before the existence check, so it holds the path even when false is
            // returned. The lists are not cleared, so loading twice into one object adds to what
            // is there.
            FilePath = sFile;
            if (!File.Exists(FilePath))
                return false;
            try
            {
                using (StreamReader sr = new StreamReader(new FileStream(FilePath, FileMode.Open, FileAccess.Read), Encoding.Default))
                {
                    // Current section: 0 header, 1 SCREEN, 2 POPUP, 3 SWITCH, 4 RESOURCE, as
                    // returned by ParseSectionType. An unknown *** header resets it to 0.
                    int nCurType = 0;
                    string sLine;
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        // ParseLine removes a // comment outside quotes and trims surrounding
                        // quotes; blank results are skipped.
                        sLine = ParseLine(sLine);
                        if (string.IsNullOrWhiteSpace(sLine))
                            continue;
                        // The '=' test comes before the header tests, so any line with an '='
                        // outside quotes is a key=value line. An item line is read as an item only
                        // when its '=' signs sit inside quotes.
                        int nEqualIndex = IndexOfSkipQuot(sLine, '=');
                        if (nEqualIndex >= 0)
                        {
                            AppendEqual(nCurType, sLine.Substring(0, nEqualIndex), sLine.Substring(nEqualIndex + 1));
                            continue;
                        }
                        // "***" is tested before "**", since every section header also starts with
                        // two asterisks.
                        if (sLine.StartsWith("***"))
                        {
                            nCurType = ParseSectionType(TrimQuot(sLine.Substring(3)));
                            continue;
                        }
                        // "**name" opens a new block in the current section; the items and keys
                        // that follow go to that block.
                        if (sLine.StartsWith("**"))
                        {
                            AppendBlock(nCurType, TrimQuot(sLine.Substring(2)));
                            continue;
                        }
                        // Anything else is an item line of the form id[name]command.
                        Append(nCurType, sLine);
                    }
                }
                // Submenu nesting is built only after the whole file is read, as it depends on the
                // order of items in each block.
                OnEndLoad();
                return true;
            }
            catch (Exception)
            {
                // Any failure, including one rethrown by AppendEqual, ends the load, reports to
                // the active document's editor and returns false; data read so far stays in the
                // lists.
                ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n读取文件失败!");
                return false;
            }
        }
        /// <summary>
        /// 加载完成后触发的一些解析处理
        /// </summary>
        private void OnEndLoad()
        {
            try
            {
                // Screen blocks are sorted before popup blocks; one exception stops the pass and
                // leaves later blocks flat.
                foreach (var mi in ScreenMenu)
                {
                    SortMenuItems(mi.Items);
                }
                foreach (var mi in ContextMenu)
                {
                    SortMenuItems(mi.Items);
                }
            }
            catch (Exception)
            {
                
            }
        }

        // 重新排序菜单子项
        private void SortMenuItems(IList<IMenuDataItem> items)
        {


            // Holds the open submenus, innermost on top; items read while it is non-empty belong
            // to the top submenu.
            Stack<MenuDataItemEx> xSubItemsStack = new Stack<MenuDataItemEx>();

            for (int i = 0; i < items.Count; i++)
            {
                IMenuDataItem item = items[i];
                // An item inside an open submenu moves into its Childs, and i steps back so the
                // next item, now at the same index, is not skipped.
                if (xSubItemsStack.Any())
                {
                    xSubItemsStack.Peek().Childs.Add(item);
                    items.RemoveAt(i--);
                }
                // A submenu opens only after it has been placed, so a nested "->" item lands in
                // its parent first and then collects the items after it.
                if (item.GetType() == typeof (MenuDataItemEx))
                {
                    xSubItemsStack.Push(item as MenuDataItemEx);
                }
                // The name is stripped once and given back at the end, because a switch ignores
                // assignment to its name.
                string sName = item.Name;
                // Each leading "<-" closes one level, and the item carrying it has already been
                // moved into the submenu it closes. Example: A, ->S, B, <-C, D gives A, S{B, C},
                // D; "<-<-" closes two levels.
                while (sName.StartsWith("<-"))
                {
                    sName = sName.Substring(2);
                    // A "<-" marker with no open submenu closes nothing.
                    if (xSubItemsStack.Any())
                        xSubItemsStack.Pop();
                }
                item.Name = sName;
            }
        }

        /// <summary>
        /// 文件追加数据
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="sLine"></param>
        private void Append(int nType, string sLine)
        {
            try
            {
                // The id is what precedes the first '[' outside quotes; a line without one is
                // dropped.
                int nFirstLBrackets = IndexOfSkipQuot(sLine, '[');
                if (nFirstLBrackets < 0)
                {
                    return;
                }
                // The search for ']' starts at the '[', so the name runs to the first ']' after it
                // that is outside quotes.
                int nRBrackets = IndexOfSkipQuot(sLine, ']', nFirstLBrackets);
                if (nRBrackets < 0)
                {
                    return;
                }
                string sId = TrimQuot(sLine.Substring(0, nFirstLBrackets));
                string sName = TrimQuot(sLine.Substring(nFirstLBrackets + 1, nRBrackets - nFirstLBrackets - 1));
                // Example: ID_LINE [Line] ^C^C_line gives id "ID_LINE", name "Line" and command
                // "^C^C_line", each with spaces and outer quotes removed.
                string sCommand = TrimQuot(sLine.Substring(nRBrackets + 1));

                IMenuDataItem md = CreateMenuItem(sId, sName, sCommand);
                if (md == null)
                    return;
                // Only SCREEN and POPUP sections keep items, always in their newest block; an item
                // before any block throws on Last() and is dropped by the catch.
                switch (nType)
                {
                    case 1:
                        ScreenMenu.Last().Items.Add(md);
                        break;
                    case 2:
                        ContextMenu.Last().Items.Add(md);
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 建立菜单子项
        /// </summary>
        /// <param name="sId"></param>
        /// <param name="sName"></param>
        /// <param name="sCommand"></param>
        /// <returns></returns>
        private IMenuDataItem CreateMenuItem(string sId, string sName, string sCommand)
        {
            try
            {
                // Checked in this order: exactly "--" is a splitter, "*SWITCH*" in any case is a
                // switch bound to this id, a "->" prefix makes a submenu named by the rest, and
                // any other name makes a command item.
                if (sName.Equals("--"))
                    return new MenuDataItemSplitter();//splitter
                if (sName.Equals("*SWITCH*", StringComparison.OrdinalIgnoreCase))
                    return new MenuDataItemSwitch(sId, this);//switch
                if (sName.StartsWith("->"))
                    return new MenuDataItemEx(sId, sName.Substring(2), this); //PopMenu
                return new MenuDataItemCmd(sId, sName, sCommand, this);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 文件追加菜单结构或子结构
        /// </summary>
        /// <param name="nType"></param>
        /// <param name="sName"></param>
        private void AppendBlock(int nType, string sName)
        {
            try
            {
                // A new block takes the "**" text as its Id; the header and RESOURCE sections have
                // no blocks, so the line is ignored there.
                switch (nType)
                {
                    case 1:
                        ScreenMenu.Add(new ScreenMenuData());
                        ScreenMenu.Last().Id = sName;
                        break;
                    case 2:
                        ContextMenu.Add(new ContextMenuData());
                        ContextMenu.Last().Id = sName;
                        break;
                    case 3:
                        Switches.Add(new SwitchData());
                        Switches.Last().Id = sName;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 解析段落类型
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        private int ParseSectionType(string sName)
        {
            // Names are matched exactly and case-sensitively; any other header, for example
            // "screen", gives 0 and sends later lines to the header section.
            switch (sName)
            {
                case "SCREEN":
                    return 1;
                case "POPUP":
                    return 2;
                case "SWITCH":
                    return 3;
                case "RESOURCE":
                    return 4;
                default:
                    return 0;
            }
        }

        private void AppendEqual(int nType, string sVar, string sValue)
        {
            try
            {
                // Key and value are trimmed and unquoted before use; what a key means depends on
                // the section.
                sVar = TrimQuot(sVar);
                sValue = TrimQuot(sValue);
                switch (nType)
                {
                    case 0:
                        if (sVar.Equals("MENU_TITLE", StringComparison.OrdinalIgnoreCase))
                        {
                            MenuTitle = sValue;
                        }
                        else if (sVar.Equals("VERSION", StringComparison.OrdinalIgnoreCase))
                        {
                            // A value that is not a whole number leaves the version at 0, as
                            // TryParse does on failure.
                            int.TryParse(sValue, out m_nMenuVersion);
                        }
                        break;
                    case 1:
                        // TITLE names the newest screen block, which SideMenu shows instead of the
                        // block Id.
                        if (sVar.Equals("TITLE", StringComparison.OrdinalIgnoreCase) && ScreenMenu.Any())
                        {
                            ScreenMenu.Last().Name = sValue;
                        }
                        break;
                    case 2:
                        if (ContextMenu.Any())
                        {
                            // In POPUP sections the key itself is the block's name and the value a
                            // comma list of filters; each further assignment overwrites the name
                            // and passes a new filter list.
                            ContextMenu.Last().Name = sVar;
                            ContextMenu.Last().SetFilters(SplitSkipQuot(sValue, new[] { ',' }));
                        }
                        break;
                    case 3:
                        if (Switches.Any())
                        {
                            // GET and SET keys fill CmdGet and CmdSet of the newest switch; any
                            // other key must be a state number.
                            if (sVar.Equals("GET", StringComparison.OrdinalIgnoreCase))
                            {
                                Switches.Last().CmdGet = sValue;
                            }
                            else if (sVar.Equals("SET", StringComparison.OrdinalIgnoreCase))
                            {
                                Switches.Last().CmdSet = sValue;
                            }
                            else
                            {
                                try
                                {
                                    // A non-numeric key throws here and the line is skipped. A
                                    // state needs at least two non-empty parts: for example
                                    // 1=ID_ON, On passes index 1, "ID_ON" and "On" to Add.
                                    int nIndex = int.Parse(sVar);
                                    string[] paraArray = SplitSkipQuot(sValue, new[] { ',' });
                                    if ((paraArray != null) && (paraArray.Length > 1))
                                    {
                                        Switches.Last().Add(nIndex, paraArray[0], paraArray[1]);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        break;
                    case 4:
                        {
                            //Resources
                            var rd = new ResourceData {Id = sVar};
                            // A resource line is id=bitmap, description; since SplitSkipQuot drops
                            // empty parts, a line with an empty bitmap or description has fewer
                            // than two parts and is not added.
                            string[] paraArray = SplitSkipQuot(sValue, new[] { ',' });
                            if ((paraArray != null) && (paraArray.Length > 1))
                            {
                                rd.Bmp = paraArray[0];
                                rd.Desc = paraArray[1];
                                // Entries are appended without a duplicate check; GetResource
                                // returns the first one with a given Id, so the earliest wins.
                                Resources.Add(rd);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // Rethrowing sends any error to LoadFromTextFile, which ends the whole load.
                throw;
            }
        }

        #region  Misc

        /// <summary>
        /// 分割文本
        /// </summary>
        /// <param name="str"></param>
        /// <param name="splitters"></param>
        /// <returns></returns>
        private string[] SplitSkipQuot(string str, char[] splitters)
        {
            try
            {
                var ary = new List<string>();
                int nStartIndex = 0, nCurIndex = 0;
                // Each separator outside quotes ends a part; for example bmp1, "Draw, line" splits
                // into "bmp1" and "Draw, line".
                while ((nCurIndex = IndexOfAnySkipQuot(str, splitters, nStartIndex)) >= 0)
                {
                    string sRstPart = TrimQuot(str.Substring(nStartIndex, nCurIndex - nStartIndex));
                    // Empty parts are dropped, so ",desc" gives one element and later parts move
                    // forward.
                    if (!string.IsNullOrEmpty(sRstPart))
                        ary.Add(sRstPart);
                    nStartIndex = nCurIndex + 1;
                }
                {
                    // The text after the last separator, or the whole string when there is none,
                    // is the final part.
                    string sRstPart = TrimQuot(str.Substring(nStartIndex));
                    if (!string.IsNullOrEmpty(sRstPart))
                        ary.Add(sRstPart);
                }
                return ary.ToArray();
            }
            catch (Exception)
            {
                // Any exception, such as a null input, gives an empty array.
                return new string[0];
            }

        }

        /// <summary>
        /// 查找分隔符位置（忽略引号内）
        /// </summary>
        /// <param name="str"></param>
        /// <param name="anyOf"></param>
        /// <param name="nStartIndex"></param>
        /// <returns></returns>
        private int IndexOfAnySkipQuot(string str, char[] anyOf, int nStartIndex)
        {
            // Quote state starts as outside at nStartIndex; SplitSkipQuot always resumes right
            // after a separator found outside quotes, so the state stays correct.
            bool bInLockQuot = false;
            for (int i = nStartIndex; i < str.Length; i++)
            {
                char c = str[i];
                if ('"' == c)
                {
                    // Inside quotes a doubled quote is an escaped quote and is stepped over
                    // without leaving the quoted run.
                    if (bInLockQuot && i + 1 < str.Length && '"' == str[i + 1])
                    {
                        i++;
                        continue;
                    }
                    bInLockQuot = !bInLockQuot;
                    continue;
                }
                if (!bInLockQuot && anyOf.Contains(c))
                    return i;
                continue;
            }
            return -1;
        }

        /// <summary>
        /// 去掉引号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string TrimQuot(string str)
        {
            try
            {
                // Outer quotes are removed one pair at a time, trimming spaces after each pair.
                str = str.Trim();
                while (str.StartsWith('"'.ToString()) && str.EndsWith('"'.ToString()))
                {
                    // A pair is removed only if the inner text has no lone quote once doubled
                    // quotes are set aside: "a""b" becomes a""b with the doubled quote kept, while
                    // "a"b" is left as it is.
                    string strTest = str.Substring(1, str.Length - 2).Replace("\"\"", "");
                    if (strTest.Contains('"'))
                        break;
                    str = str.Substring(1, str.Length - 2).Trim();
                }
                return str;
            }
            catch (Exception)
            {
                // A single quote character as input fails in Substring and yields an empty string
                // here.
                return "";
            }
        }

        /// <summary>
        /// 忽略引号内
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        private int IndexOfSkipQuot(string s, char ch, int nStart = 0)
        {
            try
            {
                bool bInLockQuot = false;
                while (true)
                {
                    // Searches for the wanted character and for quotes together, so only quote
                    // positions and candidate hits are visited.
                    int nIndex = s.IndexOfAny(new[] { ch, '\"' }, nStart);
                    if (nIndex < 0)
                        return -1; //没找到
                    if ((s[nIndex] == ch) && (!bInLockQuot))
                        return nIndex;
                    if (s[nIndex] == '\"')
                    {
                        // Same doubled-quote rule as IndexOfAnySkipQuot. Example: for "a""b"=1 and
                        // '=', the pair inside the quotes is skipped and 6 is returned.
                        if (bInLockQuot && nIndex < (s.Length - 1) && s[nIndex + 1] == '\"')
                        {
                            nIndex++;
                        }
                        else
                        {
                            bInLockQuot = !bInLockQuot;
                        }
                    }
                    nStart = nIndex + 1;
                }
            }
            catch (Exception)
            {
                // A null string or an out-of-range start gives -1 instead of throwing.
                return -1;
            }
        }

        /// <summary>
        /// 解析行
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private string ParseLine(string s)
        {
            try
            {
                int nQuotNum = 0;
                int nStart = 0;
                int i = -1;
                while (true)
                {
                    // Walks quotes and slashes while counting quotes; an odd count means the scan
                    // is inside a quoted run.
                    i = s.IndexOfAny(new[] { '\"', '/' }, nStart);
                    if (i < 0)
                        break;//没找到
                    if (s[i] == '\"')
                    {
                        // Inside quotes a doubled quote is skipped without changing the count.
                        if ((nQuotNum%2 == 1) && ((i < s.Length - 1) && (s[i + 1] == '\"')))
                        {
                            i++;
                        }
                        else
                        {
                            nQuotNum++;
                        }
                    }
                    else if (((nQuotNum%2) == 0) && (i < s.Length - 1) && (s[i + 1] == '/'))
                    {
                        //找到注释
                        break;
                    }
                    nStart = i + 1;
                }
                // i stays at the first slash only when the loop broke on a comment; when the
                // search runs out, i is -1 and the line is kept whole. Example: X[Line]_line //
                // draw becomes X[Line]_line, and X[a//b] becomes X[a.
                if (i >= 0)
                {
                    s = s.Substring(0, i);
                }
                // Leading and trailing spaces and a quote pair around the whole line are removed
                // too.
                return TrimQuot(s);
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion


        #region  Resource ... used by main

        public ResourceData GetResource(string sId)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(sId))
                    return null;
                // Ids match without regard to case; the first match wins, and a blank id or no
                // match gives null.
                IEnumerable<ResourceData> vals = Resources.Where(d => d.Id.Equals(sId, StringComparison.OrdinalIgnoreCase));
                return vals.Any() ? vals.First() : null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        #endregion

        /// <summary>
        /// 菜单展开左侧滑块
        /// </summary>
        /// <param name="bIsExpanded"></param>
        /// <returns></returns>
        public ImageSource GetExtendedImage(bool bIsExpanded)
        {
            return bIsExpanded ? SliderUpImage : SliderDownImage;
        }

        [NonSerialized]
        private ImageSource _sliderDownImage;
        [NonSerialized]
        private ImageSource _sliderUpImage;
        public ImageSource SliderDownImage
        {
            get
            {
                // Built once from Res.SLIDERDOWN; if the conversion fails the field stays null and
                // the next read tries again.
                if (_sliderDownImage == null)
                {
                    //加载资源
                    IntPtr hbitmap = Res.SLIDERDOWN.GetHbitmap();
                    try
                    {
                        _sliderDownImage = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, System.IntPtr.Zero,
                            Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The GDI handle from GetHbitmap is released in every case, as the
                        // BitmapSource made from it holds its own copy of the pixels.
                        Win32.DeleteObject(hbitmap);
                    }
                }
                return _sliderDownImage;
            }
        }

        public ImageSource SliderUpImage
        {
            get
            {
                // Same pattern as SliderDownImage, using Res.SLIDERUP.
                if (_sliderUpImage == null)
                {
                    //加载资源
                    IntPtr hbitmap = Res.SLIDERUP.GetHbitmap();
                    try
                    {
                        _sliderUpImage = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        Win32.DeleteObject(hbitmap);
                    }
                }
                return _sliderUpImage;
            }
        }

        /// <summary>
        /// 资源Dll 对应的句柄
        /// </summary>
        [NonSerialized]
        private IntPtr m_hDllInstance;
        /// <summary>
        /// 加载好的BMP 位图资源
        /// </summary>
        [NonSerialized]
        private Dictionary<string, ImageSource> m_wpfBmps;
        /// <summary>
        /// Not marked NonSerialized, so cached Bitmaps are written by SaveToBinary; after a binary
        /// load it may be null, which the Bmps getter replaces with an empty dictionary.
        /// </summary>
        private Dictionary<string, Bitmap> m_bmps;

        /// <summary>
        /// 菜单中用到的一些位图 ,按名词索引
        /// </summary>
        public Dictionary<string, Bitmap> Bmps { get { return m_bmps ?? (m_bmps = new Dictionary<string, Bitmap>());} }

        /// <summary>
        /// 资源 Dll 文件路径
        /// </summary>
        public string DllFile { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        private int m_nMenuVersion;

        /// <summary>
        /// 获取位图
        /// </summary>
        /// <param name="sBmp"></param>
        /// <returns></returns>
        public Bitmap GetBmp(string sBmp)
        {
            try
            {
                // Cached bitmaps, also those read from a binary file, are answered first; others
                // need the resource DLL, so a missing DllFile gives null.
                if (Bmps.ContainsKey(sBmp))
                    return Bmps[sBmp];
                LoadResourceDll();
                if (IntPtr.Zero == m_hDllInstance)
                    return null; //没有加载资源

                // The bitmap is loaded by resource name from the DLL with the LoadTransparent
                // flag; width and height 0 keep its own size.
                IntPtr bmpHandle = Win32.LoadImage(m_hDllInstance, sBmp, Win32.ImageType.Bitmap, 0, 0,
                    Win32.LoadImageFlags.LoadTransparent);
                if (IntPtr.Zero != bmpHandle)
                {
                    // FromHbitmap copies the bits, so the GDI handle is deleted at once. The new
                    // Bitmap is cached under its name, while a failed load is not cached and is
                    // tried again next time.
                    Bitmap bmp = Image.FromHbitmap(bmpHandle);
                    Win32.DeleteObject(bmpHandle);
                    Bmps[sBmp] = bmp;
                    return bmp;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 加载菜单中用到的位图
        /// </summary>
        /// <param name="sBmp"></param>
        /// <returns></returns>
        public ImageSource GetImage(string sBmp)
        {
            // WPF images have their own cache, keyed by the same bitmap name and filled from
            // GetBmp's result.
            if (WpfBmps.ContainsKey(sBmp))
                return WpfBmps[sBmp];
            IntPtr hbitmap = GetBmp(sBmp).GetHbitmap();
            try
            {
                ImageSource imsrc = Imaging.CreateBitmapSourceFromHBitmap(hbitmap, System.IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                WpfBmps[sBmp] = imsrc;
                return imsrc;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The temporary GDI handle is deleted whether or not the conversion succeeds; a
                // failed conversion returns null and is tried again on the next call.
                Win32.DeleteObject(hbitmap);
            }
            return null;
        }

        /// <summary>
        /// 加载菜单中用到的资源文件
        /// </summary>
        private void LoadResourceDll()
        {
            // Loads at most once per object: after a handle is stored, later calls do nothing; if
            // the file is absent the handle stays zero and the next call tries again.
            if (IntPtr.Zero == m_hDllInstance && File.Exists(DllFile))
            {
                m_hDllInstance = Win32.LoadLibraryEx(DllFile, IntPtr.Zero, 0x22/* LOAD_LIBRARY_AS_IMAGE_RESOURCE | LOAD_LIBRARY_AS_DATAFILE */);
            }
        }

        /// <summary>
        /// 菜单中用到的一些位图(点阵图)
        /// </summary>
        public Dictionary<string, ImageSource> WpfBmps { get { return m_wpfBmps ?? (m_wpfBmps = new Dictionary<string, ImageSource>()); } }

        public SwitchData GetSwitch(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
                return null;
            // Case-insensitive Id match; the first switch wins, and a blank id or no match gives
            // null.
            IEnumerable<SwitchData> vals = Switches.Where(d => d.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
            return vals.Any() ? vals.First() : null;
        }
    }

    /// <summary>
    /// 菜单扩展程序
    /// </summary>
    public class MenuExtensionApp : ZwSoft.ZwCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Shared by both commands; created in Initialize and disposed in Terminate.
        /// </summary>
        private static Menus _menus;

        [ZwSoft.ZwCAD.Runtime.CommandMethod("ZrxLoadMenuEx")]
        public static void ZrxLoadMenuEx()
        {
            //加载菜单文件
            //选择加载的文件
            string sFile = null;
            // Asks for a file name on the active document's command line; a cancelled prompt ends
            // the command.
            ZwSoft.ZwCAD.EditorInput.Editor ed = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            if (ed != null)
            {
                ZwSoft.ZwCAD.EditorInput.PromptResult pr = ed.GetString("请输入要加载的菜单文件");
                if (pr.Status != ZwSoft.ZwCAD.EditorInput.PromptStatus.OK)
                {
                    return;
                }
                sFile = pr.StringResult;
                // The .sss extension is added when the name lacks it, so entering menu looks for
                // menu.sss.
                if (!sFile.EndsWith(".sss"))
                    sFile = sFile + ".sss";
                if (!File.Exists(sFile))
                {
                    try
                    {
                        // A name not found as given is passed to aced.FindFile; an exception there
                        // reports the failure and stops.
                        sFile = ZwSoft.ZwApp.aced.FindFile(sFile);
                    }
                    catch (Exception)
                    {
                        ed.WriteMessage("\n无法找到屏幕菜单文件，文件加载失败!");
                        return;
                    }
                }
                // ContainsFile and AddMenu get the absolute path; a file that ContainsFile already
                // reports is not added again.
                sFile = Path.GetFullPath(sFile);
                string sMenuName = Path.GetFileNameWithoutExtension(sFile);
                if (!_menus.ContainsFile(sFile))
                {
                    if (!_menus.AddMenu(sFile))
                    {
                        ed.WriteMessage("\n屏幕菜单文件加载失败，无效的屏幕菜单文件!");
                    }
                }
            }
        }

        [ZwSoft.ZwCAD.Runtime.CommandMethod("ZrxShowMenuEx")]
        public static void ZrxShowMenuEx()
        {
            // Toggles the palette between shown and hidden; it does nothing until a Menus with a
            // palette exists.
            if (_menus != null && null != _menus.PaletteSet)
            {
                _menus.PaletteSet.Visible = !_menus.PaletteSet.Visible;
            }
        }

        public void Initialize()
        {
            // Creates the shared Menus when the host starts the extension.
            _menus = new Menus();
        }
        public void Terminate()
        {
            if (_menus != null)
            {
                // Disposes the menus on shutdown and clears the field, so ZrxShowMenuEx then does
                // nothing.
                _menus.Dispose();
                _menus = null;
            }
        }
    }

    /// <summary>
    /// 屏幕菜单栏数据子项
    /// </summary>
    [Serializable]
    public class ScreenMenuData
    {
        /// <summary>
        /// 菜单 ID
        /// </summary>
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// 菜单名字
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 菜单子项
        /// </summary>
        public IList<IMenuDataItem> Items { get; private set; }

        /// <summary>
        /// Items starts empty, is filled by Append in file order, and is nested by SortMenuItems
        /// after loading.
        /// </summary>
        public ScreenMenuData()
        {
            Items = new List<IMenuDataItem>();
        }
    }
}
