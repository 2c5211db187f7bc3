// Stand-in for the Welririx application server (Welririx.Core): components by moniker, monikers, the module's local strings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Welririx.Security;

namespace Welririx.Core
{
    /// <summary>Splits a moniker "Welririx.Family.Component".</summary>
    public static class Moniker
    {
        /// <summary>The product family: "Billing" for "Welririx.Billing.DelinquencyMilestone".</summary>
        public static string GetFamilyName(string p_Moniker)
        {
            string[] l_Parts = (p_Moniker ?? "").Split('.');
            return l_Parts.Length > 1 ? l_Parts[1] : "";
        }

        /// <summary>The component: "DelinquencyMilestone" for "Welririx.Billing.DelinquencyMilestone".</summary>
        public static string GetCompName(string p_Moniker)
        {
            return (p_Moniker ?? "").Split('.').Last();
        }
    }

    /// <summary>The application server: creates components by moniker (their full type name).</summary>
    public static class ServerApplication
    {
        private static readonly Dictionary<string, Type> m_Aliases = new Dictionary<string, Type>
        {
            { "Welririx.Core.EventHandler", typeof(WelririxEventHandler) },
        };
        private static readonly LocalStrings m_Strings = new LocalStrings();

        /// <summary>The module's strings, read from Views/Strings.xml.</summary>
        public static ILocalStrings Strings { get { return m_Strings; } }

        public static object NewComponent(string p_Moniker, IUser p_User)
        {
            return NewComponent(p_Moniker, null, p_User);
        }

        /// <summary>A new component of the moniker's type with its CurrentUser set; null for an unknown moniker.
        /// p_Context is not used.</summary>
        public static object NewComponent(string p_Moniker, object p_Context, IUser p_User)
        {
            Type l_Type = ResolveType(p_Moniker);
            if (l_Type == null) return null;
            object l_Component = Activator.CreateInstance(l_Type);
            PropertyInfo l_User = l_Type.GetProperty("CurrentUser", typeof(IUser));
            if (l_User != null && l_User.CanWrite) l_User.SetValue(l_Component, p_User, null);
            return l_Component;
        }

        /// <summary>The type a moniker names, from the loaded assemblies or the Welririx*.dll files beside them; null when none.</summary>
        public static Type ResolveType(string p_Moniker)
        {
            Type l_Type;
            if (m_Aliases.TryGetValue(p_Moniker, out l_Type)) return l_Type;
            l_Type = FindLoaded(p_Moniker);
            if (l_Type != null) return l_Type;
            HashSet<string> l_Loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (string l_Folder in new[] { Path.GetDirectoryName(typeof(ServerApplication).Assembly.Location), AppDomain.CurrentDomain.BaseDirectory })
            {
                if (string.IsNullOrEmpty(l_Folder) || !Directory.Exists(l_Folder)) continue;
                foreach (string l_File in Directory.GetFiles(l_Folder, "Welririx*.dll"))
                {
                    if (l_Loaded.Add(Path.GetFileNameWithoutExtension(l_File))) Assembly.LoadFrom(l_File);
                }
            }
            return FindLoaded(p_Moniker);
        }

        private static Type FindLoaded(string p_Moniker)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p_Moniker, false)).FirstOrDefault(t => t != null);
        }

        /// <summary>Strings from Views/Strings.xml beside the module's assembly (Welririx.Billing.Delinquency) or in the
        /// application's base folder: &lt;strings&gt;&lt;string id="..."&gt;text&lt;/string&gt;&lt;/strings&gt;.</summary>
        private sealed class LocalStrings : ILocalStrings
        {
            private Dictionary<string, string> m_Texts;

            /// <summary>The text of the id; the id itself when unknown.</summary>
            public string LoadLocalString(string p_Id)
            {
                string l_Text;
                return Texts().TryGetValue(p_Id ?? "", out l_Text) ? l_Text : p_Id;
            }

            private Dictionary<string, string> Texts()
            {
                if (m_Texts != null) return m_Texts;
                List<string> l_Folders = new List<string>();
                Assembly l_Module = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Welririx.Billing.Delinquency");
                if (l_Module != null && l_Module.Location.Length > 0)
                {
                    l_Folders.Add(Path.GetDirectoryName(l_Module.Location));
                    l_Folders.Add(Path.GetDirectoryName(new Uri(l_Module.CodeBase).LocalPath));
                }
                l_Folders.Add(AppDomain.CurrentDomain.BaseDirectory);
                string l_File = l_Folders.Where(f => !string.IsNullOrEmpty(f)).Select(f => Path.Combine(f, "Views", "Strings.xml")).FirstOrDefault(File.Exists);
                if (l_File == null) return new Dictionary<string, string>();
                m_Texts = new Dictionary<string, string>();
                foreach (XElement l_String in XDocument.Load(l_File).Root.Elements("string"))
                {
                    m_Texts[(string)l_String.Attribute("id") ?? ""] = l_String.Value;
                }
                return m_Texts;
            }
        }
    }
}
