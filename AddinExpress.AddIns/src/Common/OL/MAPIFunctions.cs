/*
 * Reads single MAPI properties from Outlook items and turns Exchange addresses into SMTP
 * addresses. GetBody, GetTransportHeader and GetMapiTimeProperty each take the object's IUnknown
 * and call HrGetOneProp for one fixed tag. They read the value field of the returned SPropValue,
 * then free the MAPI buffer and release the IUnknown in finally. GetMAPIProp and GetBoolMAPIProp
 * do the same for a tag the caller gives, but first query for IMessage and bracket the work with
 * MAPIInitialize and MAPIUninitialize. GetSMTPAddress gets an address book from GetAddrBook,
 * resolves the name through an ADRLIST built by hand in unmanaged memory, opens the resolved entry
 * and scans its strings for an "SMTP:" entry.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using AddinExpress.MSO;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.AddIns.Common.OL
{
	public class MAPIFunctions
	{			
		/// <summary>
		/// Any failure of HrGetOneProp returns an empty string rather than throwing; exceptions
		/// from the marshalling calls still propagate after the finally block cleans up.
		/// </summary>
		public static string GetBody(object oMAPIObject)
		{
			IntPtr pLocalMapiObject = IntPtr.Zero;	
			string strBody = string.Empty;
			IntPtr pPropValue = IntPtr.Zero;			
			try
			{
				// GetIUnknownForObject adds a COM reference, which the finally block balances with
				// Marshal.Release even when a later step throws.
				pLocalMapiObject = Marshal.GetIUnknownForObject(oMAPIObject);					
				int iHRPropValue = MAPI.HrGetOneProp(pLocalMapiObject, 
					MAPI.PR_BODY, out pPropValue);
				if (iHRPropValue == 0)
				{					
					MAPI.SPropValue spvPropValue = 
						(MAPI.SPropValue)Marshal.PtrToStructure(pPropValue, 
						typeof(MAPI.SPropValue));
					// The value field is taken as the address of a null-terminated ANSI string
					// inside the buffer HrGetOneProp allocated, so the string must be copied out
					// here, before that buffer is freed below.
					strBody = Marshal.PtrToStringAnsi(
						new IntPtr(spvPropValue.Value));
				}
			}
			finally
			{
				// pPropValue stays zero unless HrGetOneProp handed back a buffer, so
				// MAPIFreeBuffer only runs on memory MAPI actually allocated.
				if(pPropValue != IntPtr.Zero)
                    MAPI.MAPIFreeBuffer(pPropValue);
                if (pLocalMapiObject != IntPtr.Zero)
                    Marshal.Release(pLocalMapiObject);                
			}
			return strBody;
		}			

		/// <summary>
		/// Same steps as GetBody for the transport message headers tag; an item without that
		/// property gives an empty string.
		/// </summary>
		public static string GetTransportHeader(object oMAPIObject)
		{
			IntPtr pLocalMapiObject = IntPtr.Zero;	
			string strBody = string.Empty;
			IntPtr pPropValue = IntPtr.Zero;
			try
			{
				pLocalMapiObject = Marshal.GetIUnknownForObject(oMAPIObject);					
				int iHRPropValue = MAPI.HrGetOneProp(pLocalMapiObject, 
						MAPI.PR_TRANSPORT_MESSAGE_HEADERS, 
						out pPropValue);
				if (iHRPropValue == 0)
				{						
					MAPI.SPropValue spvPropValue = 
						(MAPI.SPropValue)Marshal.PtrToStructure(pPropValue, 
						typeof(MAPI.SPropValue));
					
                    strBody = Marshal.PtrToStringAnsi(
						new IntPtr(spvPropValue.Value));
				}
			}
			finally
			{
                if (pPropValue != IntPtr.Zero)
                    MAPI.MAPIFreeBuffer(pPropValue);
                if (pLocalMapiObject != IntPtr.Zero)
                    Marshal.Release(pLocalMapiObject);                
			}
			return strBody;
		}

		public static DateTime GetMapiTimeProperty(object oMAPIObject)
		{
			IntPtr pLocalMapiObject = IntPtr.Zero;	
			// Fallback returned when the property can't be read: the current local time.
			DateTime dateTime = DateTime.Now;

			IntPtr pPropValue = IntPtr.Zero;
			try
			{
				pLocalMapiObject = Marshal.GetIUnknownForObject(oMAPIObject);					
				int iHRPropValue = MAPI.HrGetOneProp(pLocalMapiObject, 
					MAPI.PR_MESSAGE_DELIVERY_TIME, out pPropValue);
				if (iHRPropValue == 0)
				{					
					MAPI.SPropValue spvPropValue = 
						(MAPI.SPropValue)Marshal.PtrToStructure(pPropValue, 
						typeof(MAPI.SPropValue));
				
					// The value field holds a FILETIME, a count of 100-ns ticks, and
					// FromFileTimeUtc converts it to a UTC DateTime, so the result's Kind is Utc
					// here but Local on the fallback above.
					dateTime = DateTime.FromFileTimeUtc(spvPropValue.Value);
				}
			}
			finally
			{
				if(pPropValue != IntPtr.Zero)
					MAPI.MAPIFreeBuffer(pPropValue);
				if(pLocalMapiObject != IntPtr.Zero) 
					Marshal.Release(pLocalMapiObject);                
			}

			return dateTime;
		}

		/// <summary>
		/// GetExchangeUser gives null for an entry that is not an Exchange user, which leaves the
		/// result empty; only the ExchangeUser made here is released, addressEntry stays the
		/// caller's.
		/// </summary>
		public static string GetSMTPAddressViaOutlookObjectModel(Outlook.AddressEntry addressEntry)
		{
			string smtpAdress = String.Empty;
			Outlook.ExchangeUser exchangeUser = null;
			try
			{
				exchangeUser = addressEntry.GetExchangeUser();
				if (exchangeUser != null)
					smtpAdress = exchangeUser.PrimarySmtpAddress;
			}
			finally
			{
				if (exchangeUser != null)
					Marshal.ReleaseComObject(exchangeUser);
			}
			return smtpAdress;
		}

		public static string GetSMTPAddress(string exchangeAddress)
		{
			string smtpAdress = String.Empty;

			// GetAddrBook throws ApplicationException when MAPIInitialize fails and returns null
			// when no session or address book opens; null skips straight to returning an empty
			// string.
			MAPI.IAddrBook addrbook = MAPIFunctions.GetAddrBook();

			if(addrbook != null)
			{
				try
				{
					IntPtr pEntryIDPropTagRestriction = IntPtr.Zero;

					IntPtr pLookupRestriction;
					// One 16-byte SPropValue: tag PR_DISPLAY_NAME at 0, padding at 4, value at 8;
					// it comes from MAPIAllocateBuffer because ResolveName replaces an entry's
					// property array and frees the old one with MAPI's allocator.
					MAPI.MAPIAllocateBuffer(16, out pLookupRestriction);
					// A 16-byte ADRLIST: the entry count at 0, then the single ADRENTRY's reserved
					// word, value count and property array address at 4, 8 and 12.
					IntPtr pAdrList = Marshal.AllocHGlobal(16);

					Marshal.WriteInt32(pLookupRestriction, (int)MAPI.PR_DISPLAY_NAME);
					Marshal.WriteInt32(new IntPtr(pLookupRestriction.ToInt32() + 4), 0);
					pEntryIDPropTagRestriction = Marshal.StringToHGlobalAnsi(exchangeAddress);
					// The ANSI copy of exchangeAddress becomes the display name to resolve; the
					// finally below frees it with FreeHGlobal.
					Marshal.WriteInt64(new IntPtr(pLookupRestriction.ToInt32() + 8), 
						pEntryIDPropTagRestriction.ToInt32());

					Marshal.WriteInt32(pAdrList, 1);
					Marshal.WriteInt32(new IntPtr(pAdrList.ToInt32() + 4), 0);
					Marshal.WriteInt32(new IntPtr(pAdrList.ToInt32() + 8), 1);
					Marshal.WriteInt32(new IntPtr(pAdrList.ToInt32() + 12), 
						pLookupRestriction.ToInt32());

					try
					{
						// MAPI_DIALOG lets the address book show a dialog when the name is
						// ambiguous; the parent window handle passed is 0.
						int iHRResolveName = addrbook.ResolveName(0, 
							MAPI.MAPI_DIALOG, 
							null, 
							pAdrList);
						if (iHRResolveName == 0)
						{   // just in case, let's have a look
							MAPI.SPropValue spvEntryId =
								new MAPI.SPropValue();

							// After a successful ResolveName, offsets 8 and 12 hold the count and
							// address of the property array ResolveName put in place of the one
							// built above.
							int iLocalAdrCount = Marshal.ReadInt32(
								new IntPtr(pAdrList.ToInt32() + 8)); 
							IntPtr pLocalAdrEntries = new IntPtr(
								Marshal.ReadInt32(new IntPtr(pAdrList.ToInt32() + 12)));

							for (int i = 0; i < iLocalAdrCount; i++)
							{
								// Each SPropValue is 16 bytes, so entry i starts 16·i bytes in;
								// e.g. i = 2 starts at byte 32.
								spvEntryId = (MAPI.SPropValue)
									Marshal.PtrToStructure(new IntPtr(pLocalAdrEntries.ToInt32() 
									+ 4*4*i), typeof(MAPI.SPropValue));

								if (spvEntryId.ulPropTag == MAPI.PR_ENTRYID)
								{   // got it!
									IntPtr pContact = IntPtr.Zero;
									IntPtr pEmailAddressesContact = IntPtr.Zero;
									uint ulObjType = 0;

									// For the entry ID the low 32 bits of the value are its byte
									// count and the high 32 bits its address, the two arguments
									// OpenEntry takes.
									uint ulEID = (uint) (spvEntryId.Value & 0xffffffff);
									IntPtr pUSR_DSA = new IntPtr((int)(spvEntryId.Value >> 32));
                                    
									int iHROpenContact = addrbook.OpenEntry(ulEID, pUSR_DSA, 
										IntPtr.Zero, 0, 
										out ulObjType, out pContact);
									if (iHROpenContact == 0)
									{
										try
										{
											int iHRContactProp = MAPI.HrGetOneProp(pContact, 
												0x8014101Eu,
												out pEmailAddressesContact);
											if (iHRContactProp == 0)
											{
                                                IntPtr pLocalPropVals = IntPtr.Zero;
												MAPI.SPropValue spvLocalProp = 
													(MAPI.SPropValue)Marshal.PtrToStructure(
													pEmailAddressesContact, 
													typeof(MAPI.SPropValue));
												// The value is read as a count in its low 32 bits
												// and, in its high 32 bits, the address of an array
												// of that many string pointers, 4 bytes apiece.
												int iEmailCount = (int) 
													(spvLocalProp.Value & 0xffffffff);
												IntPtr pLocalPV = new IntPtr(
													(int)(spvLocalProp.Value >> 32));

												for (int j =0; j< iEmailCount; j++)
												{
													pLocalPropVals = new IntPtr(
														Marshal.ReadInt32(
														new IntPtr(pLocalPV.ToInt32() + 4 * j)));
													string proxyAddress = Marshal.PtrToStringAnsi(
														pLocalPropVals);

													if (proxyAddress.IndexOf("SMTP:") == 0)
													{
														smtpAdress = proxyAddress.Substring(5, 
															proxyAddress.Length - 5); 
                                                        break;
													}
												}
											}
										}
										finally
										{
											// Frees the property buffer and releases the opened
											// entry even when reading the strings throws.
											if(pEmailAddressesContact != IntPtr.Zero)
												MAPI.MAPIFreeBuffer(pEmailAddressesContact);											
											if(pContact != IntPtr.Zero)
												Marshal.Release(pContact);											
										}
									}
								}
							}
						}
					}
					finally
					{
						Marshal.FreeHGlobal(pEntryIDPropTagRestriction);								
						// Offset 12 is read again so that the array freed is whichever one the
						// ADRLIST holds now, the one built above or the one ResolveName returned.
						MAPI.MAPIFreeBuffer(new IntPtr(Marshal.ReadInt32(new IntPtr(pAdrList.ToInt32() + 12))));
						Marshal.FreeHGlobal(pAdrList);
					}	
				}
				finally
				{
					// Releases the wrapper GetAddrBook returned, however the lookup ended.
					Marshal.ReleaseComObject(addrbook);
				}
			}

			return smtpAdress;
		}

		/// <summary>
		/// Logs on to a MAPI session and opens its address book without a dialog; the caller owns
		/// the returned wrapper and must release it, as GetSMTPAddress does.
		/// </summary>
		public static MAPI.IAddrBook GetAddrBook()
		{
			if(MAPI.MAPIInitialize(IntPtr.Zero) == 0)
			{
				IntPtr pSession = IntPtr.Zero;
				MAPI.MAPILogonEx(0, null, null, 
					0x28, 
					out pSession);

				if(pSession == IntPtr.Zero) // fallback: try MAPI profile 
					MAPI.MAPILogonEx(0, null, null,  
						0x62,
						out pSession);

				if(pSession != IntPtr.Zero)
				{
					try
					{
						// The raw session pointer from MAPILogonEx and the wrapper made here are
						// released separately: the wrapper in the inner finally, the pointer in
						// the outer one.
						object localSession = Marshal.GetObjectForIUnknown(pSession);
						if(localSession != null)
						{
							try
							{
								MAPI.IMAPISession mapiSession = localSession as MAPI.IMAPISession;
								if(mapiSession != null)
								{
									IntPtr pAdrBook = IntPtr.Zero;
									mapiSession.OpenAddressBook(0, IntPtr.Zero, MAPI.AB_NO_DIALOG, out pAdrBook);
									if(pAdrBook != IntPtr.Zero)
									{
										try
										{
											// The wrapper made by GetObjectForIUnknown holds its
											// own reference, so releasing pAdrBook in the finally,
											// which runs after the return value is taken, leaves
											// the returned address book usable.
											object objAddrBook = Marshal.GetObjectForIUnknown(pAdrBook);
											if(objAddrBook != null)
												return objAddrBook as MAPI.IAddrBook;
										}
										finally
										{
											Marshal.Release(pAdrBook);
										}
									}
								}
							}
							finally
							{
								Marshal.ReleaseComObject(localSession);
							}
						}
					}
					finally
					{
						Marshal.Release(pSession);                        
					}            
				}
			}
			else
				throw (new ApplicationException("MAPI can not be initialized."));       

			// Reached when logon gave no session, the session is not an IMAPISession, or no
			// address book was opened.
			return null;
		}

		/// <summary>
		/// gets MAPIProp given the uiPropertyTag of the object passed in the following form
		/// (excerpt, DASL style)
		///		urn:schemas:mailheader:unsubscribe. 
		/// Use this to extract custom properties from items in the passed in object.
		/// </summary>
		/// <param name="oMAPIObject"> COM-object type, NOT necessarily of type System.Object
		/// </param>
		/// <returns>MAPI property as string or empty string</returns>
		public static String GetMAPIProp(object oMAPIObject, uint uiPropertyTag)
		{
			if (oMAPIObject == null) return "";
				
			String strHeader = "";

			IntPtr pPropValue = IntPtr.Zero;
			IntPtr iUnk = IntPtr.Zero;
			IntPtr pMessage = IntPtr.Zero;
			bool initialized = false;
			try
			{
				// MAPIUninitialize in the finally runs only when this call succeeded, so the two
				// stay paired.
				initialized = MAPI.MAPIInitialize(IntPtr.Zero) == 0;
				iUnk = Marshal.GetIUnknownForObject(oMAPIObject);
					
				// query for it's real IMessage pointer
				// it isn't necessarily an IMessage object, and therefore because
				// we don't really check that, we will be left with a bunch of MAPI
				// properties that simply ain't supported 
				Guid guidIMessage = new Guid("00020303-0000-0000-C000-000000000046");
				// An object without IMessage gives an empty string; the finally still releases
				// iUnk and uninitializes MAPI.
				if (Marshal.QueryInterface(iUnk,ref guidIMessage, out pMessage) != 0) return "";
			
				try
				{
					// The HRESULT is not checked; a zero buffer pointer is what marks failure.
					MAPI.HrGetOneProp(pMessage, uiPropertyTag, out pPropValue);
					if(pPropValue == IntPtr.Zero) return "";

					MAPI.SPropValue spvPropValue = 
						(MAPI.SPropValue)Marshal.PtrToStructure(pPropValue, 
						typeof(MAPI.SPropValue));
					// As in GetBody, the value is copied out as an ANSI string before the buffer
					// is freed.
					strHeader = Marshal.PtrToStringAnsi(
						new IntPtr(spvPropValue.Value));
				}
				catch (System.Exception e){throw e;}
				
			}
			finally
			{
				if(pPropValue != IntPtr.Zero)
					MAPI.MAPIFreeBuffer(pPropValue);
				if(pMessage != IntPtr.Zero)
					Marshal.Release(pMessage);
				if(iUnk != IntPtr.Zero)
					Marshal.Release(iUnk);				
				if(initialized)
					MAPI.MAPIUninitialize();
			}
			return strHeader;
		}

		/// <summary>
		/// gets BOOL MAPIProp given the uiPropertyTag of the object passed
		/// </summary>
		/// <param name="oMAPIObject"> COM-object type, NOT necessarily of type System.Object
		/// </param>
		/// <returns>MAPI property as bool or false</returns>
		public static bool GetBoolMAPIProp(object oMAPIObject, uint uiPropertyTag)
		{
			if (oMAPIObject == null) return false;
				
			bool bValue = false;

			IntPtr pPropValue = IntPtr.Zero;
			IntPtr iUnk = IntPtr.Zero;
			IntPtr pMessage = IntPtr.Zero;
			bool initialized = false;
			try
			{
				initialized = MAPI.MAPIInitialize(IntPtr.Zero) == 0;
				iUnk = Marshal.GetIUnknownForObject(oMAPIObject);
					
				// query for it's real IMessage pointer
				// it isn't necessarily an IMessage object, and therefore because
				// we don't really check that, we will be left with a bunch of MAPI
				// properties that simply ain't supported 
				Guid guidIMessage = new Guid("00020303-0000-0000-C000-000000000046");
				if (Marshal.QueryInterface(iUnk,ref guidIMessage, out pMessage) != 0) return false;
			
				try
				{
					MAPI.HrGetOneProp(pMessage, uiPropertyTag, out pPropValue);
					if(pPropValue == IntPtr.Zero) return false;

					MAPI.SPropValue spvPropValue = 
						(MAPI.SPropValue)Marshal.PtrToStructure(pPropValue, 
						typeof(MAPI.SPropValue));
					// The whole 64-bit value field is tested, so any nonzero value gives true and
					// only 0 gives false.
					if(spvPropValue.Value != 0)
						bValue = true;
					else
						bValue = false;
				}
				catch (System.Exception e){throw e;}
				
			}
			finally
			{
				if(pPropValue != IntPtr.Zero)
					MAPI.MAPIFreeBuffer(pPropValue);
				if(pMessage != IntPtr.Zero)
					Marshal.Release(pMessage);
				if(iUnk != IntPtr.Zero)
					Marshal.Release(iUnk);				
				if(initialized)
					MAPI.MAPIUninitialize();
			}
			return bValue;
		}

	} // end of MAPIFunctions 
}
