 /*
  * Stores a license on disk and reads it back, bound to the current machine. SaveLicense encrypts
  * the serialized license with a key derived from its activation code. It wraps the ciphertext in
  * a LicenseStoreData record, writes that record as XML to the path from GetSafeFilePath, and then
  * restricts the file's access with SecureFile. LoadLicense reads and deserializes the same file
  * and picks a decryption path by the record's version string. It returns bytes only when
  * VerifyHashSha1 or VerifyHashDefault matches a hash built from the machine and application
  * identifiers. Each cipher is reached statically and has its Key set just before use.
  */
 using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Runtime.Serialization;using System.Xml.Serialization;using System.Diagnostics;using System.Security.Principal;using System.Security.AccessControl;using System.Security.Cryptography;using ElbeTor.DalriTor.Store;using System.IO;using System.Xml;using System.Globalization;using System.Net.NetworkInformation;using System.Text.RegularExpressions;using System.Management;namespace Holders{internal class LicenseManager{private static LicenseManager instance;private string productId=Holder94.Invoke();private string appsFolder=StaticHolder43.Invoke();

/// <summary>
/// Created on first access and kept for the process; productId and appsFolder are read once at
/// construction, so GetSafeFilePath always builds the same path.
/// </summary>
public static LicenseManager Instance{get{if(instance == null)instance=new LicenseManager();return instance;}}

public void SaveLicense(LicenseDocument license)
{string safeFilePath;
safeFilePath=GetSafeFilePath();//get safe path
string data;
data=SingletonHolder019.Invoke(license);//get license string
// The key depends on the activation code, which is also put into the record below; LoadLicense
// rebuilds its key from a field of the stored record.
RijndaelCipher.Alternate.Key=ProtectedSingletonHolder121.InvokeInstance(license.ActivationCode, ConstantPool.ReadInt32(1524), ConstantPool.ReadInt32(1528));//key taken from the activation code
byte[] cipher;//encrypted cipher
cipher=StreamHelper.ReadAllBytes(RijndaelCipher.Alternate.Encrypt(StreamHelper.CreateMemoryStream(data, SingletonHolder025.TextEncoding)), ConstantPool.ReadInt32(1532) != 0);//encrypted
ElbeTor.DalriTor.Store.LicenseStoreData storeData;
storeData=StaticHolder07.Invoke();
// This version string is the one matched by LoadLicense's second branch, so records written here
// are read back through the Alternate cipher and VerifyHashDefault.
ProtectedSingletonHolder090.InvokeInstance(storeData, StringPool.ReadString(8918));//set version
ProtectedSingletonHolder015.InvokeInstance(storeData, license.ActivationCode);
ProtectedSingletonHolder080.InvokeInstance(storeData, Holder73.Invoke(cipher));
XmlSerializer xmlSerializer;
xmlSerializer=Probe055.Invoke(Holder151.Invoke(LicenseStoreDataHandle.HandleOfLicenseStoreData()));
MemoryStream memoryStream;
memoryStream=SingletonHolder0032.Invoke();
XmlWriter xw;
xw=SingletonHolder392.Invoke(memoryStream);
Holder056.InvokeInstance(xmlSerializer, xw, storeData);
// An existing file is first passed to the same call LoadLicense makes on an unreadable file; a
// failure there is only logged, and the write is still attempted.
if(SharedHolder05.Invoke(safeFilePath))
{try{
SingletonHolder1242.Invoke(safeFilePath);}
catch{Probe012.Invoke(StringPool.ReadString(8927));
	}}
// A failed write is logged, not thrown, and SecureFile still runs on the path afterwards.
try{SingletonHolder080.Invoke(safeFilePath, Holder96.InvokeInstance(memoryStream));}
catch{Probe070.Invoke(StringPool.ReadString(9004));
	}
//encrypt process completed
//change the access rights
SecureFile(safeFilePath);
}
public byte[] LoadLicense()
{string safeFilePath;
safeFilePath=GetSafeFilePath();//get safe path
if(!SharedHolder05.Invoke(safeFilePath))return null;
FileStream fileStream;//reading filestream
// Mode, access and share come from the constant pool; the stream is read into one buffer and
// released before any parsing starts.
fileStream=SingletonHolder1482.Invoke(safeFilePath, (FileMode)ConstantPool.ReadInt32(1536), (FileAccess)ConstantPool.ReadInt32(1540), (FileShare)ConstantPool.ReadInt32(1544));

byte[] cache;
// The checked cast throws OverflowException for a stream longer than int.MaxValue bytes instead of
// allocating a wrongly sized buffer.
cache=ByteArrayFactory.CreateByteArray(checked((int)SingletonHolder54.InvokeInstance(fileStream)));
int cacheLength;
cacheLength=Probe005.InvokeInstance(fileStream, cache, ConstantPool.ReadInt32(1548), (int)ByteArrayLength.CountOfBytes(cache));
Holder142.InvokeInstance(fileStream);
XmlSerializer xmlSerializer;
xmlSerializer=Probe055.Invoke(Holder151.Invoke(LicenseStoreDataHandle.HandleOfLicenseStoreData()));
XmlReader xmlReader;
xmlReader=Probe083.Reader;
ElbeTor.DalriTor.Store.LicenseStoreData storeData;
storeData=LicenseDataHolder.LicenseData;
// Any parse failure is logged and the path goes to the same call SaveLicense makes on an existing
// file; the method then returns KeyBytesHolder.KeyBytes and skips decryption.
try{
xmlReader=SingletonHolder67.Invoke(StreamHelper.CreateMemoryStream(cache), SingletonHolder1033.Invoke());
storeData=LicenseStoreDataCast.ToLicenseStoreData(SingletonHolder03.InvokeInstance(xmlSerializer, xmlReader));}
catch{
	Probe070.Invoke(StringPool.ReadString(9051));
	try{SingletonHolder1242.Invoke(safeFilePath);}
	catch(System.Exception){Probe070.Invoke(StringPool.ReadString(9108));
		}
	return KeyBytesHolder.KeyBytes;}
if(storeData == null)return null;
string sortedData;
string signatureSHA1;
// The version string picks the format. The first value uses the Default cipher and checks a value
// derived from the decrypted text. The second, written by SaveLicense, uses the Alternate cipher
// and checks the decrypted text itself. Any other version, or a failed check, ends at return null.
if(SingletonHolder0082.Invoke(SingletonHolder39.InvokeInstance(storeData), StringPool.ReadString(9183)))
{RijndaelCipher.Default.Key=ProtectedSingletonHolder121.InvokeInstance(SingletonHolder812.InvokeInstance(storeData), ConstantPool.ReadInt32(1552), ConstantPool.ReadInt32(1556));
sortedData=StreamHelper.ReadAllText(RijndaelCipher.Default.Decrypt(StreamHelper.CreateMemoryStream(SingletonHolder138.Invoke(ProtectedHolder56.InvokeInstance(storeData)))), null, ConstantPool.ReadInt32(1560) != 0);
// Only a match here returns the decrypted data; otherwise control falls through to return null.
if(VerifyHashSha1(SingletonHolder562.InvokeInstance(Probe024.Invoke(), SingletonHolder138.Invoke(sortedData))))
return SingletonHolder138.Invoke(sortedData);
}else if(SingletonHolder0082.Invoke(SingletonHolder39.InvokeInstance(storeData), StringPool.ReadString(8918)))
{RijndaelCipher.Alternate.Key=ProtectedSingletonHolder121.InvokeInstance(SingletonHolder812.InvokeInstance(storeData), ConstantPool.ReadInt32(1564), ConstantPool.ReadInt32(1568));
signatureSHA1=StreamHelper.ReadAllText(RijndaelCipher.Alternate.Decrypt(StreamHelper.CreateMemoryStream(SingletonHolder138.Invoke(ProtectedHolder56.InvokeInstance(storeData)))), null, ConstantPool.ReadInt32(1572) != 0);
if(VerifyHashDefault(signatureSHA1))
return SingletonHolder622.InvokeInstance(Probe024.Invoke(), signatureSHA1);
}
return null;}
string GetSafeFilePath()
{//target path
// The directory is built from a special folder plus appsFolder, productId and a pool string, so
// the path is fixed per product.
string safeDirPath=Holder81.Invoke(Holder06.Invoke((Environment.SpecialFolder)ConstantPool.ReadInt32(1576)), Holder1022.Invoke(appsFolder, productId, StringPool.ReadString(9192)));
// A failed directory creation is only logged; the later read or write of the file is left to fail
// on its own.
if(!StaticHolder65.Invoke(safeDirPath))
{try{Probe061.Invoke(safeDirPath);}
catch{Probe070.Invoke(StringPool.ReadString(9197));
	}}
string safeFilePath;
safeFilePath=Holder81.Invoke(safeDirPath, StringPool.ReadString(9250));//file name
return safeFilePath;}

public bool VerifyHashSha1(string code)
{//appuid sha1
string sn;
// sn combines the machine and application identifiers with a third value, so the expected code is
// computed on the current machine rather than stored in the file.
sn=SharedHolder47.Invoke(MachineIdProvider.MachineId, AppIdProvider.AppId, SingletonHolder64.Invoke());
SHA1Managed sha1;
sha1=Holder76.Invoke();
byte[] sha1Cache;
sha1Cache=ProtectedSingletonHolder123.InvokeInstance(sha1, SingletonHolder622.InvokeInstance(Probe024.Invoke(), sn));
StringBuilder ss;
ss=SingletonHolder0102.Invoke();
int count;
// Each visited hash byte is appended in the pool's format; the start and step come from the
// constant pool and decide which bytes take part.
for(count = ConstantPool.ReadInt32(1580);count<(int)ByteArrayLength.CountOfBytes(sha1Cache);count+=ConstantPool.ReadInt32(1584))
{ss=Holder23.InvokeInstance(ss, SharedHolder54.Invoke(ref sha1Cache[count], StringPool.ReadString(9273)));}
string computedCodeOfH;//the computed code of code
computedCodeOfH=Holder55.InvokeInstance(ss);
// Both sides pass through the same transform before the equality test, so only differences that
// survive it cause a mismatch.
return SingletonHolder032.Invoke(SingletonHolder1483.InvokeInstance(code), SingletonHolder1483.InvokeInstance(computedCodeOfH));}
/// <summary>
/// Works like VerifyHashSha1, except that the hash algorithm comes from Probe057 and the loop
/// bounds from other pool entries.
/// </summary>
public bool VerifyHashDefault(string code)
{string sn;//String sn
sn=SharedHolder47.Invoke(MachineIdProvider.MachineId, AppIdProvider.AppId, SingletonHolder64.Invoke());
HashAlgorithm hashAlgorithm;
hashAlgorithm=Probe057.Invoke();
byte[] hashCache;
hashCache=ProtectedSingletonHolder123.InvokeInstance(hashAlgorithm, SingletonHolder622.InvokeInstance(Probe024.Invoke(), sn));
StringBuilder ss;
ss=SingletonHolder0102.Invoke();
int count;
for(count = ConstantPool.ReadInt32(1588);count<(int)ByteArrayLength.CountOfBytes(hashCache);count+=ConstantPool.ReadInt32(1592))
{ss=Holder23.InvokeInstance(ss, SharedHolder54.Invoke(ref hashCache[count], StringPool.ReadString(9273)));}
string computedCodeOfH;
computedCodeOfH=Holder55.InvokeInstance(ss);
return SingletonHolder032.Invoke(SingletonHolder1483.InvokeInstance(code), SingletonHolder1483.InvokeInstance(computedCodeOfH));}

internal static void SecureFile(string path)
{try{FileInfo dInfo;
dInfo=Probe020.Invoke(path);
FileSecurity fileSecurity;
fileSecurity=StaticHolder32.InvokeInstance(dInfo);
// One access rule is built from a well-known SID plus rights, inheritance, propagation and control
// type, all read from the constant pool.
Probe143.InvokeInstance(fileSecurity, SharedHolder23.Invoke(SingletonHolder013.Invoke((WellKnownSidType)ConstantPool.ReadInt32(1596), TokenHolder108.Token), (FileSystemRights)ConstantPool.ReadInt32(1600), (InheritanceFlags)ConstantPool.ReadInt32(1604), (PropagationFlags)ConstantPool.ReadInt32(1608), (AccessControlType)ConstantPool.ReadInt32(1612)));
// The updated security is written back to the file; any exception is logged and swallowed, so
// SaveLicense never fails because of permissions.
SingletonHolder119.InvokeInstance(dInfo, fileSecurity);}
catch(System.Exception){Probe012.Invoke(StringPool.ReadString(9278));
	}}
}}
