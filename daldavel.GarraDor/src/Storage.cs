/*
 * Keeps XML strings keyed by id in per-user, per-assembly isolated storage, one file named id plus
 * .afo each, with an in-memory Hashtable in front. One shared instance is created lazily under a
 * static lock. Each read, write and delete locks that instance, so the cache and file change
 * together.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections;

namespace daldavel.GarraDor {

/*
	Storage manages the memroy and disk implementation
	of which ever Storage mechanism is to be used for
	this platform.
	
	Since this is a singleton it must be protected in a multi-threaded
	environment.
	
*/
public class Storage {

	static private Storage instance = null;
	static private String syncRoot = "sgdgssdg";
	
	private IsolatedStorageFile isoStore = null;
		
	private Hashtable cache = null;
	
	private Storage() {
		cache = new Hashtable();
		isoStore=IsolatedStorageFile.GetUserStoreForAssembly();
	}

	static public Storage getInstance() {
	  	lock(syncRoot) {
			if (instance == null) {
				instance = new Storage();
			}
			return instance;
		}
	}
	
	public void deleteXML(String id) {
		lock(this) {
			isoStore.DeleteFile(id+".afo");
			cache.Remove(id);
		}
	}
	public String getXML(String id) {
		lock(this) {
			String s=(String)cache[id];
			// A cache hit skips the file; a missing file returns null and caches nothing.
			if (s!=null) {return s;}
	        IsolatedStorageFileStream isoStream=null;
	        try {
				isoStream=new IsolatedStorageFileStream(id+".afo", FileMode.Open,isoStore);
			}
			catch (FileNotFoundException) {
				return null;
			}
	        StreamReader reader=new StreamReader(isoStream);
	        try {
	        	s=reader.ReadToEnd();
	        }
	        finally {
	        	reader.Close();
	        }
	        cache[id]=s;
			return s;
		}	
	}
	public void writeXML(String id, String xml) {
		lock(this) {
	        IsolatedStorageFileStream isoStream=new IsolatedStorageFileStream(id+".afo",
				FileMode.Create, isoStore);
	        StreamWriter writer=new StreamWriter(isoStream);
	        try {
	        	// WriteLine adds a line break, so a read that comes from the file returns the xml
	        	// plus that break, while a cached read returns it without.
	        	writer.WriteLine(xml);
	        }
	        finally {
	        	writer.Close();
	        }
	        cache[id]=xml;
		}	
	}
}
}
