using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Windows.Forms;

namespace daldavel.GarraDor {

/*
Utility functions.
*/
public class Utils {
	
	
	private Utils() {
		
	}
	
	public static void shutdown() {
		// prepare to exit
		Application.Exit();
	}
	
	
	public static PelnotroAccountType getAccount() {
		return (PelnotroAccountType)getObject("ACCOUNT",typeof(PelnotroAccountType));
	}
	/// <summary>
	/// Throws if the text is not valid for the given type; callers get no null fallback here.
	/// </summary>
	public static Object objectFromString(String s,Type aType) {
		XmlSerializer ser=new XmlSerializer(aType);
		StringReader r=new StringReader(s);
		Object aObj=ser.Deserialize(r);
		r.Close();
		return aObj;
	}
	
	public static Object getObject(String oid,Type aType) {
		Storage store=Storage.getInstance();
		// get the serialized data of the object
		// if doesn't exist return null
		String s=store.getXML(oid);
		// Null means no stored record, which is different from a record that fails to deserialize.
		if (s==null) {return null;}
		return objectFromString(s,aType);
	}
	public static UserDescriptorType getUser(String id) {
		return (UserDescriptorType)getObject(id,typeof(UserDescriptorType));
	}
	public static FileDescriptorType getFile(String id) {
		return (FileDescriptorType) getObject(id,typeof(FileDescriptorType));
	}
	public static void writeUser(UserDescriptorType user) {
		writeObject(user.objectID,typeof(UserDescriptorType),user);
	}
	public static void writeAccount(PelnotroAccountType account) {
		writeObject("ACCOUNT",typeof(PelnotroAccountType),account);
	}
	public static void writeFile(FileDescriptorType file) {
		writeObject(file.objectID,typeof(FileDescriptorType),file);
	}
	public static DirectoryDescriptorType getDirectory(String id) {
		return (DirectoryDescriptorType)getObject(id,typeof(DirectoryDescriptorType));
	}
	public static void writeDirectory(DirectoryDescriptorType dir) {
		writeObject(dir.objectID,typeof(DirectoryDescriptorType),dir);
	}
	
	
	/*
	Make a copy of the array and return it with the new string added
	if it doesn't already exist
	*/	
	public static String [] addStringToArray(String [] arr,String news) {
		// The new array is sized one larger up front, so a duplicate returns the input unchanged
		// rather than a partly filled copy.
		if (arr==null) {arr=new String[0];}
		String [] retArr=new String[arr.Length+1];
		for (int i=0;i<arr.Length;i++) {
			// A null news throws here unless the array is empty, in which case it is stored as the
			// only element.
			if (news.Equals(arr[i])) {
				// the string was already in the array so return the original
				// array
				return arr;
			}
			retArr[i]=arr[i];
		}
		retArr[arr.Length]=news;
		return retArr;
	}
	/*
	return true if the string is found in the array
	*/
	public static bool arrayContains(String [] arr,String s) {
		if (arr==null) {return false;}
		if (s==null) {return false;}
		bool bContains=false;
		for (int i=0;i<arr.Length;i++) {
			// Keeps scanning after a match; a null element in arr throws.
			if (arr[i].Equals(s)) {bContains=true;}
		}
		return bContains;
	}	
	
	// used to sleep periodically to send random traffic
	// so the server doesn't know when we are sending
	// random traffic
	public static void sleep() {
		Random r=new Random();
		
		// Waits between 0.3 and 3 seconds on the calling thread, so never call it from the UI
		// thread.
		System.Threading.Thread.Sleep(r.Next(300,3000));
	}		
	/*
	Make a copy of the array and return it with the new string removed
	if it already exists
	*/	
	public static String [] removeStringFromArray(String [] arr,String olds) {
		// make sure the string exists in the array
		// if not then return the original array
		if (!arrayContains(arr,olds)) {return arr;}
		// Unreachable after arrayContains, which returns false for a null array.
		if (arr==null) {return arr;}
		
		// create a new array with the string removed
		if (arr.Length==0) {return arr;}
		int copies=0;
		for (int i=0;i<arr.Length;i++) {if (olds.Equals(arr[i])) {copies++;}}
		String [] retArr=new String[arr.Length-copies];
		
		// copy from the old array into the new one skipping the deleted
		// string
		int j=0;
		bool bDeleted=false;
		for (int i=0;i<arr.Length;i++) {
			// Removes every copy of olds, not just the first; the new array is sized to match.
			if (olds.Equals(arr[i])) {
				bDeleted=true;
				// skip this item
			}
			else {
				// make sure the array is chopped off
				// it should be because it's smaller than the old array by the copies removed
				// so this is just a safety precaution
				if (retArr.Length>0) {
					retArr[j]=arr[i];
					j++;
				}
			}
		}
		
		if (bDeleted) {
			return retArr;
		}
		else {
			return arr;
		}
	}
	
	public static String stringFromObject(Object obj,Type aType) {
		XmlSerializer ser=new XmlSerializer(aType);
		StringBuilder sb=new StringBuilder();
		StringWriter w=new StringWriter(sb);
		ser.Serialize(w,obj);
		// Output comes from the StringWriter default UTF-16 encoding, so the XML declaration says
		// utf-16.
		return w.ToString();
	}
	
	// serializes an object and write it to isolated storage
	public static void writeObject(String oid,Type aType,Object obj) {
		
		// get the serialized data of the object
		String sout=stringFromObject(obj,aType);
		
		Storage store=Storage.getInstance();
		store.writeXML(oid,sout);
	}
	
	public static void deleteObject(String oid) {
		Storage.getInstance().deleteXML(oid);
	}
	
}
}
