// Stand-in for the CAD host (ZwCAD), which can't be had here: its application, document and
// command-line editor, as far as the plug-in calls them.
using System;
using System.Collections.Generic;

using ZwSoft.ZwCAD.EditorInput;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    /// <summary>
    /// The running CAD application.
    /// </summary>
    public static class Application
    {
        private static readonly DocumentCollection s_documents = new DocumentCollection();
        /// <summary>
        /// System variables by name; a name never set reads 0.
        /// </summary>
        private static readonly Dictionary<string, object> s_variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public static DocumentCollection DocumentManager { get { return s_documents; } }

        public static object GetSystemVariable(string sName)
        {
            object val;
            return s_variables.TryGetValue(sName, out val) ? val : 0;
        }

        public static void SetSystemVariable(string sName, object val)
        {
            s_variables[sName] = val;
        }
    }

    /// <summary>
    /// The open drawings; there is only one.
    /// </summary>
    public class DocumentCollection
    {
        private readonly Document m_document = new Document();

        public Document MdiActiveDocument { get { return m_document; } }
    }

    /// <summary>
    /// A drawing, with its command line.
    /// </summary>
    public class Document
    {
        private readonly Editor m_editor = new Editor();

        public Editor Editor { get { return m_editor; } }
    }
}

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum PromptStatus
    {
        Cancel,
        OK
    }

    /// <summary>
    /// The answer to a prompt.
    /// </summary>
    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string sResult)
        {
            Status = status;
            StringResult = sResult;
        }

        public PromptStatus Status { get; private set; }

        public string StringResult { get; private set; }
    }

    /// <summary>
    /// The command line, on standard input and output.
    /// </summary>
    public class Editor
    {
        public void WriteMessage(string sMessage)
        {
            Console.Write(sMessage);
        }

        /// <summary>
        /// Prompts for a line of text; Cancel at the end of input.
        /// </summary>
        public PromptResult GetString(string sPrompt)
        {
            string sLine = ZwSoft.ZwCAD.Host.ReadInput("\n" + sPrompt + ": ");
            return sLine == null ? new PromptResult(PromptStatus.Cancel, null) : new PromptResult(PromptStatus.OK, sLine);
        }
    }
}
