/*
 * Declares native MAPI property tags, flags and entry points, and routes single-property reads and
 * buffer frees to the 32-bit or 64-bit export that matches the host process. HrGetOneProp and
 * MAPIFreeBuffer each read the host bitness from the running add-in module on every call and then
 * forward to the matching DllImport. A successful HrGetOneProp hands back a MAPI-allocated buffer,
 * and the caller must later pass that pointer to MAPIFreeBuffer.
 */
using System;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.Common.OL
{
	public class MAPI
	{
		#region NATIVE_CONSTANTS
		/// <summary>
		/// HRESULT success value; compare the int returned by HrGetOneProp with it, since failures
		/// come back as negative codes.
		/// </summary>
		public const int S_OK = 0;

		#region PROPERTY_TAGS

		/// <summary>
		/// Each tag packs a property ID in the high 16 bits and a type from PROPERTY_TYPES in the
		/// low 16 bits. For example, PR_BODY 0x1000001E is ID 0x1000 with type 0x001E, which is
		/// PT_STRING8.
		/// </summary>
		public const uint PR_TRANSPORT_MESSAGE_HEADERS = 0x7D001E;

		public const uint PR_BODY = 0x1000001E;

		public const uint PR_BODY_HTML = 0x1013001E;
		/// <summary>
		/// Same ID as PR_BODY_HTML, but the low word 0x0102 is PT_BINARY, so the value comes back
		/// as bytes rather than a narrow string.
		/// </summary>
		public const uint PR_HTML = 0x10130102;

		#endregion

		#region PROPERTY_TYPES

		public const uint MV_FLAG = 0x1000;
		
		public const uint PT_UNSPECIFIED	= 0x0000; 
		public const uint PT_NULL			= 0x0001; 
		public const uint PT_I2 			= 0x0002; 
		public const uint PT_LONG			= 0x0003; 
		public const uint PT_R4				= 0x0004; 
		public const uint PT_DOUBLE			= 0x0005; 
		public const uint PT_CURRENCY		= 0x0006; 
		public const uint PT_APPTIME		= 0x0007; 
		public const uint PT_ERROR			= 0x000A; 
		public const uint PT_BOOLEAN		= 0x000B; 
		public const uint PT_OBJECT			= 0x000D; 
		public const uint PT_I8				= 0x0014; 
		public const uint PT_STRING8		= 0x001E; 
		public const uint PT_UNICODE		= 0x001F; 
		public const uint PT_SYSTIME		= 0x0040; 

		public const uint PT_CLSID			= 0x0048; 
		public const uint PT_BINARY			= 0x0102;

		#endregion

		/// <summary>
		/// Equals MV_FLAG OR'd with PT_STRING8: 0x1000 | 0x001E = 0x101E, a multi-valued
		/// narrow-string type.
		/// </summary>
		public const uint PT_MV_TSTRING = 0x101E;

		public const uint PR_SENDER_ADDRTYPE = 0x0C1E001E;
		public const uint PR_SENDER_EMAIL_ADDRESS = 0x0C1F001E;
		public const uint PR_SENDER_NAME = 0x0C1A001E;

		public const uint PR_ADDRTYPE = 0x3002001E;
		/// <summary>
		/// The _W variants differ only in the type word, 0x001F (PT_UNICODE) instead of 0x001E
		/// (PT_STRING8).
		/// </summary>
		public const uint PR_ADDRTYPE_W = 0x3002001F;

		public const uint PR_EMAIL_ADDRESS = 0x3003001E;
		public const uint PR_EMAIL_ADDRESS_W = 0x3003001F;

		public const uint PR_DISPLAY_NAME = 0x3001001E;
		public const uint PR_DISPLAY_NAME_W = 0x3001001F;

		public const uint PR_ENTRYID = 0x0FFF0102;

		public const uint PR_EMS_AB_PROXY_ADDRESSES = 0x800F101E;

		public const uint PR_TRANSPORT_MESSAGE_HEADERS_A = 0x007D001E;
		public const uint PR_TRANSPORT_MESSAGE_HEADERS_W = 0x007D001F;

		public const uint PR_SMTP_ADDRESS = 0x39FE001E;
		public const uint PR_SMTP_ADDRESS_W = 0x39FE001F;

		public const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
		public const uint PR_MESSAGE_FLAGS = 0x0E070003;
		public const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
		public const uint PR_RECEIVED_BY_NAME = 0x0040001F;

		public const uint MAPI_NEW_SESSION = 0x00000002;
		public const uint MAPI_FORCE_DOWNLOAD = 0x00001000;
		public const uint MAPI_LOGON_UI = 0x00000001;
		public const uint MAPI_ALLOW_OTHERS = 0x00000008;
		public const uint MAPI_EXPLICIT_PROFILE = 0x00000010;
		public const uint MAPI_EXTENDED = 0x00000020;
		public const uint MAPI_SERVICE_UI_ALWAYS = 0x00002000;
		public const uint MAPI_NO_MAIL = 0x00008000;
		public const uint MAPI_USE_DEFAULT = 0x00000040;

		public const uint AB_NO_DIALOG =0x00000001;
		public const uint MAPI_DIALOG = 0x00000008;

		public const uint MAPI_UNICODE = 0x80000000;

		public const uint MAPI_CREATE = 0x00000002;

		public const uint MNID_STRING = 1;

		public const uint KEEP_OPEN_READONLY     =  0x00000001;
		public const uint KEEP_OPEN_READWRITE    =  0x00000002;
		public const uint FORCE_SAVE             =  0x00000004;

		public const string IID_IMAPIProp = "00020303-0000-0000-C000-000000000046";

		#region ENUMERATIONS
		
		/// <summary>
		/// Values are single bits and may be combined, so a read message with attachments reports
		/// 0x01 | 0x10 = 0x11.
		/// </summary>
		[Flags]
		public enum EMessageFlags : uint
		{
			MSGFLAG_READ		= 0x00000001, 
			MSGFLAG_UNMODIFIED	= 0x00000002, 
			MSGFLAG_SUBMIT		= 0x00000004, 
			MSGFLAG_UNSENT		= 0x00000008, 
			MSGFLAG_HASATTACH	= 0x00000010, 
			MSGFLAG_FROMME		= 0x00000020, 
			MSGFLAG_ASSOCIATED	= 0x00000040, 
			MSGFLAG_RESEND		= 0x00000080, 
			MSGFLAG_RN_PENDING	= 0x00000100, 
			MSGFLAG_NRN_PENDING	= 0x00000200
		}

		#endregion

		/// <summary>
		/// One property as HrGetOneProp returns it: the tag, padding, then the value; a string
		/// property's value is a pointer to its text.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SPropValue
		{
			public uint ulPropTag;
			public uint dwAlignPad;
			public long Value;
		}

		[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020309-0000-0000-C000-000000000046")]
		public interface IAddrBook
		{
			int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
			int SaveChanges(uint ulFlags);
			int GetProps(IntPtr lpPropTagArray, uint ulFlags, out uint lpcValues, out IntPtr lppPropArray);
			int GetPropList(uint ulFlags, out IntPtr lppPropTagArray);
			int OpenProperty(uint ulPropTag, IntPtr lpiid, uint ulInterfaceOptions, uint ulFlags, out IntPtr lppUnk);
			int SetProps(uint cValues, IntPtr lpPropArray, out IntPtr lppProblems);
			int DeleteProps(IntPtr lpPropTagArray, out IntPtr lppProblems);
			int CopyTo(uint ciidExclude, IntPtr rgiidExclude, IntPtr lpExcludeProps, uint ulUIParam, IntPtr lpProgress, IntPtr lpInterface, IntPtr lpDestObj, uint ulFlags, out IntPtr lppProblems);
			int CopyProps(IntPtr lpIncludeProps, uint ulUIParam, IntPtr lpProgress, IntPtr lpInterface, IntPtr lpDestObj, uint ulFlags, out IntPtr lppProblems);
			int GetNamesFromIDs(ref IntPtr lppPropTags, IntPtr lpPropSetGuid, uint ulFlags, out uint lpcPropNames, out IntPtr lpppPropNames);
			int GetIDsFromNames(uint cPropNames, IntPtr lppPropNames, uint ulFlags, out IntPtr lppPropTags);
			int OpenEntry(uint cbEntryID, IntPtr lpEntryID, IntPtr lpInterface, uint ulFlags, out uint lpulObjType, out IntPtr lppUnk);
			int CompareEntryIDs(uint cbEntryID1, IntPtr lpEntryID1, uint cbEntryID2, IntPtr lpEntryID2, uint ulFlags, out uint lpulResult);
			int Advise(uint cbEntryID, IntPtr lpEntryID, uint ulEventMask, IntPtr lpAdviseSink, out uint lpulConnection);
			int Unadvise(uint ulConnection);
			int CreateOneOff(string lpszName, string lpszAdrType, string lpszAddress, uint ulFlags, out uint lpcbEntryID, out IntPtr lppEntryID);
			int NewEntry(uint ulUIParam, uint ulFlags, uint cbEIDContainer, IntPtr lpEIDContainer, uint cbEIDNewEntryTpl, IntPtr lpEIDNewEntryTpl, out uint lpcbEIDNewEntry, out IntPtr lppEIDNewEntry);
			int ResolveName(uint ulUIParam, uint ulFlags, string lpszNewEntryTitle, IntPtr lpAdrList);
		}

		[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00020300-0000-0000-C000-000000000046")]
		public interface IMAPISession
		{
			int GetLastError(int hResult, uint ulFlags, out IntPtr lppMAPIError);
			int GetMsgStoresTable(uint ulFlags, out IntPtr lppTable);
			int OpenMsgStore(uint ulUIParam, uint cbEntryID, IntPtr lpEntryID, IntPtr lpInterface, uint ulFlags, out IntPtr lppMDB);
			int OpenAddressBook(uint ulUIParam, IntPtr lpInterface, uint ulFlags, out IntPtr lppAdrBook);
		}

		#endregion

		#region NATIVE_MAPI_EXPORTED_FUNCTIONS

		#region HrGetOneProp

		/// <summary>
		/// If no add-in module instance exists, is64bit stays false and the 32-bit export is used.
		/// </summary>
		public static int HrGetOneProp(IntPtr pmp, UInt32 ulPropTag,	out IntPtr ppProp)
		{
			bool is64bit = false;

			if (AddinExpress.MSO.ADXAddinModule.CurrentInstance != null)
				if (AddinExpress.MSO.ADXAddinModule.CurrentInstance.HostBitness == AddinExpress.MSO.ADXHostBitness.msoHostBitness64)
					is64bit = true;

			if (is64bit)
			{
				return HrGetOneProp64(pmp, ulPropTag, out ppProp);
			}
			else
			{
				return HrGetOneProp32(pmp, ulPropTag, out ppProp);
			}
		}

		/// <summary>
		/// The 32-bit export uses the stdcall decorated name, where the suffix is the argument
		/// bytes: three 4-byte arguments give 12.
		/// </summary>
		[DllImport("MAPI32.DLL", EntryPoint="HrGetOneProp@12")]
		public static extern int HrGetOneProp32(IntPtr pmp, UInt32 ulPropTag, out IntPtr ppProp); 


		/// <summary>
		/// The 64-bit export has no name decoration, so the plain name is bound.
		/// </summary>
		[DllImport("MAPI32.DLL", EntryPoint="HrGetOneProp")]
		public static extern int HrGetOneProp64(IntPtr pmp, UInt32 ulPropTag, out IntPtr ppProp); 

		#endregion

		#region MAPIFreeBuffer

		/// <summary>
		/// Uses the same bitness test as HrGetOneProp, so a buffer returned by one entry point is
		/// freed through the matching one.
		/// </summary>
		public static void MAPIFreeBuffer(IntPtr lpBuffer)
		{
			bool is64bit = false;

			if (AddinExpress.MSO.ADXAddinModule.CurrentInstance != null)
				if (AddinExpress.MSO.ADXAddinModule.CurrentInstance.HostBitness == AddinExpress.MSO.ADXHostBitness.msoHostBitness64)
					is64bit = true;

			if (is64bit)
			{
				MAPIFreeBuffer64(lpBuffer);
			}
			else
			{
				MAPIFreeBuffer32(lpBuffer);
			}


		}

		[DllImport("MAPI32.DLL", EntryPoint="MAPIFreeBuffer@4")]
		public static extern void MAPIFreeBuffer32(IntPtr lpBuffer);

		[DllImport("MAPI32.DLL", EntryPoint="MAPIFreeBuffer")]
		public static extern void MAPIFreeBuffer64(IntPtr lpBuffer);

		#endregion

		#region INTEROP_DECLARATION

		[DllImport("MAPI32.DLL", EntryPoint="MAPIInitialize@4")]
		public static extern int MAPIInitialize(IntPtr lpMapiInit);

		[DllImport("MAPI32.DLL", EntryPoint="MAPIUninitialize@0")]
		public static extern void MAPIUninitialize();

		[DllImport("MAPI32.DLL", EntryPoint="MAPIAllocateBuffer@8")]
		public static extern int MAPIAllocateBuffer(UInt32 cbSize, out IntPtr lppBuffer);

		[DllImport("MAPI32.DLL", EntryPoint="MAPILogonEx@20")]
		public static extern int MAPILogonEx(UInt32 ulUIParam, 
			[MarshalAs(UnmanagedType.LPWStr)]string lpszProfileName, 
			[MarshalAs(UnmanagedType.LPWStr)]string lpszPassword,
			UInt32 flFlags, out IntPtr lppSession);
		#endregion

		#endregion
	}
}
