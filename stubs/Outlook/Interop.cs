/*
 * Stand-in for the mail client's interop types (namespaces Microsoft.Office.Interop.Outlook and
 * Microsoft.Office.Core): the interfaces and enums the add-in calls, with only the members it uses.
 * The classes in Store.cs, Folders.cs and Explorer.cs implement them over a folder on disk.
 */
using System;

namespace Microsoft.Office.Core
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2
    }

    public interface LanguageSettings
    {
        int get_LanguageID(MsoAppLanguageID Id);
    }
}

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderOutbox = 4,
        olFolderInbox = 6
    }

    public enum OlItemType
    {
        olMailItem = 0
    }

    public enum OlPane
    {
        olPreview = 3
    }

    public interface _Application
    {
        NameSpace GetNamespace(string Type);
        NameSpace Session { get; }
        Microsoft.Office.Core.LanguageSettings LanguageSettings { get; }
        Explorer ActiveExplorer();
        string Name { get; }
    }

    public interface NameSpace
    {
        object GetItemFromID(string EntryIDItem, object EntryIDStore);
        Folders Folders { get; }
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        SyncObjects SyncObjects { get; }
        Recipient CreateRecipient(string RecipientName);
    }

    public interface Folders
    {
        int Count { get; }
        MAPIFolder this[object Index] { get; }
    }

    public interface MAPIFolder
    {
        string Name { get; }
        string EntryID { get; }
        string FolderPath { get; }
        Folders Folders { get; }
        Items Items { get; }
        OlItemType DefaultItemType { get; }
    }

    public interface _Items
    {
        Items Restrict(string Filter);
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface Items : _Items
    {
    }

    /// <summary>
    /// Outlook's MailItem also declares Subject, Body, the sender properties and many more members;
    /// here only Parent and Display are on the interface, and the rest are public members of
    /// ItemClass, reached by late binding.
    /// </summary>
    public interface MailItem
    {
        object Parent { get; }
        void Display(object Modal);
    }

    public interface Explorer
    {
        MAPIFolder CurrentFolder { get; set; }
        Selection Selection { get; }
        bool IsPaneVisible(OlPane Pane);
    }

    public interface Selection
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface Recipient
    {
        AddressEntry AddressEntry { get; }
    }

    public interface AddressEntry
    {
        object MAPIOBJECT { get; }
        ExchangeUser GetExchangeUser();
    }

    public interface ExchangeUser
    {
        string PrimarySmtpAddress { get; }
    }

    public interface SyncObjects
    {
        int Count { get; }
        SyncObject this[object Index] { get; }
    }

    public interface SyncObject
    {
        void Start();
    }
}
