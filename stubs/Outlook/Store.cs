/*
 * Stand-in for the mail client application over a store folder on disk (skeleton: the behaviour
 * comes with the mail client stand-in work).
 */
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public class ApplicationClass : _Application
    {
        public ApplicationClass(string storeFolder) { }
        public NameSpace GetNamespace(string Type) { throw new NotImplementedException(); }
        public NameSpace Session { get { throw new NotImplementedException(); } }
        public Microsoft.Office.Core.LanguageSettings LanguageSettings { get { throw new NotImplementedException(); } }
        public Explorer ActiveExplorer() { throw new NotImplementedException(); }
        public string Name { get { return "Outlook"; } }
    }

    public class SyncObjectClass : SyncObject
    {
        public string Name { get { return "All Accounts"; } }
        public void Start() { }
    }
}
