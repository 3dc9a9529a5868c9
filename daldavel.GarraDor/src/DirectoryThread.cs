/*
 * Keeps one shared folder in step with its stored directory record on a background thread. Other
 * threads hand in incoming file updates through enqueue, and runit drains them each pass: it
 * checks sender, path and write rights, writes the bytes to disk and stores the file descriptor.
 * The same pass then compares the folder's files with the descriptors. Descriptors without a file
 * are deleted, while new or changed files get a descriptor or a version bump and are sent to each
 * readable user through sendFileMessage. start launches the loop and stop only clears the flag it
 * checks, so the thread ends after its current pass.
 */
namespace daldavel.GarraDor
{
	using System;
	using System.Threading;
	using System.Collections;

	public class DirectoryThread
	{
		Thread t = null;
		private string id = null, sid = null, password = null;
		/// <summary>
		/// Checked once per pass by runit; after stop clears it, the loop ends when the current
		/// pass is done, sleeps included.
		/// </summary>
		private bool canGo = false;
		/// <summary>
		/// Loaded in the constructor so the log lines have a folder name, and reloaded through
		/// Utils.getDirectory before each use so changes written elsewhere are seen.
		/// </summary>
		private DirectoryDescriptorType dir = null;
		/// <summary>
		/// Synchronized wrapper, because enqueue runs on the caller's thread while runit dequeues
		/// on the worker thread.
		/// </summary>
		Queue q = Queue.Synchronized(new Queue());
		public DirectoryThread(string id, string sid, string pass)
		{
			this.id = id;
			this.sid = sid;
			this.password = pass;
			dir = Utils.getDirectory(id);
			t = new Thread(new ThreadStart(this.runit));
		}

		public void start()
		{
			if(this.t.ThreadState.Equals(ThreadState.Running))
			{
				throw new Exception("thread is already running");
			}
			this.canGo = true;
			// Background, so the process can exit without waiting for this loop.
			this.t.IsBackground = true;
			this.t.Start();
		}

		public void stop()
		{
			this.canGo = false;
			// thread will exit by itself
		}

		private void runit()
		{
			Logger.getInstance().log(Logger.INFO, "dir thread for \"" + dir.folderName + "\" started.");
			while(this.canGo)
			{
				// Two Utils.sleep calls pause before the incoming-update phase, and two more pause
				// before reconciliation.
				Utils.sleep();
				Utils.sleep();
				Logger.getInstance().log(Logger.DEBUG, "dir thread for \"" + dir.folderName + "\" processing file updates.");
				// process any incoming file update messages
				try
				{
					Logger.getInstance().log(Logger.DEBUG, "ONE");
					// Drains the queue: Dequeue throws InvalidOperationException once the queue is
					// empty, and the outer catch swallows it to end the drain. Errors from a
					// single message are logged by the inner catch and the drain goes on.
					while(true)
					{							
						FileUpdateMessageType fum = (FileUpdateMessageType)q.Dequeue();
						dir = Utils.getDirectory(id);
						try
						{
							// user id verification
							UserDescriptorType user = Utils.getUser(fum.fromUserID);
							// Checks run in this order: known sender, name resolving inside the
							// folder, sender listed in writableByUserID; anything else is logged
							// and dropped.
							if(user == null)
							{
								Logger.getInstance().log(Logger.INFO, "Update of file: \"" + fum.fileName + "\" in folder: \"" + fum.folderName + "\" denied for unknown user: " + fum.fromUserID);
							}
							else if(!isInsideFolder(dir.folderLocation + '\\' + dir.folderName, fum.fileName))
							{
								Logger.getInstance().log(Logger.INFO, "Update of file: \"" + fum.fileName + "\" in folder: \"" + fum.folderName + "\" denied, file name points outside the folder.");
							}
							else if(Utils.arrayContains(dir.writableByUserID, fum.fromUserID))
							{
								Logger.getInstance().log(Logger.DEBUG, "two");
								FileDescriptorType fdt = null;
								bool found = false ;
								// Finds the descriptor by exact file name among the directory's
								// file IDs; IDs whose descriptor is missing are skipped.
								for(int i = 0; dir.fileID != null && i < dir.fileID.Length; i++)
								{
									Logger.getInstance().log(Logger.DEBUG, "three in loop");
									fdt = Utils.getFile(dir.fileID[i]);
									if(fdt != null && fdt.fileName != null && fdt.fileName.Equals(fum.fileName))
									{
										found = true;
										break;
									}
								}
								Logger.getInstance().log(Logger.DEBUG, "four");
								// A new descriptor is listed in the directory and the directory is
								// saved before the file itself is written.
								if(!found)
								{
									// must create it
									fdt = new FileDescriptorType();
									fdt.fileVersion = "0";
									fdt.objectID = Guid.NewGuid().ToString();
									// add to directory
									dir.fileID = Utils.addStringToArray(dir.fileID, fdt.objectID);
									Utils.writeDirectory(dir);
									Logger.getInstance().log(Logger.DEBUG, "five");
							
								}
								Logger.getInstance().log(Logger.DEBUG, "zis");
								// modify it
								fdt.fileName = fum.fileName;
								fdt.fileSize = fum.fileData.Length +"";
								fdt.fileVersion = fum.fileVersion;
								// FileMode.Create replaces an existing file or makes a new one.
								System.IO.FileStream fos = new System.IO.FileStream(
									dir.folderLocation + '\\' + dir.folderName + '\\' + fdt.fileName,
									System.IO.FileMode.Create);
								try
								{
									fos.Write(fum.fileData, 0, fum.fileData.Length);
								}
								finally
								{
									fos.Close();
								}
								System.IO.FileInfo fi = new System.IO.FileInfo(dir.folderLocation + '\\' + dir.folderName + '\\' + fdt.fileName);
								// The stored write time is what the reconciliation below compares
								// against, so while it matches the disk this incoming write is not
								// counted as a local change and sent back out.
								fdt.lastModified = fi.LastWriteTime;
								Utils.writeFile(fdt);
							}
							else
							{
								Logger.getInstance().log(Logger.INFO, "Update of file: \"" + fum.fileName + "\" in folder: \"" + fum.folderName + "\" denied for user: " + user.userName);
								// must deny
							}
						}
						catch(Exception e)
						{
							Logger.getInstance().log(Logger.ERROR, "Unexpected error processing file update: " + e.Message);
						}
					}
				}
				catch(InvalidOperationException ioe)
				{
				}
				Logger.getInstance().log(Logger.DEBUG, "dir thread for \"" + dir.folderName + "\" processing local file updates.");
				Utils.sleep();
				Utils.sleep();
				// reconcile actual local directory contents with directory list
				try
				{
					// Only the folder's top-level files are listed; subfolders are ignored.
					System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dir.folderLocation + "\\" + dir.folderName);
					System.IO.FileInfo[] actualFiles = di.GetFiles();
					Hashtable actual = new Hashtable();
					Hashtable fdts = new Hashtable();
					foreach(System.IO.FileInfo fi in actualFiles)
					{
						Logger.getInstance().log(Logger.DEBUG, "file:" + fi.Name);
						actual.Add(fi.Name, fi);
					}
					FileDescriptorType fdt2 = null;
					// fixing it so that when a filedescriptor exists, but there is no file. we delete it.
					dir = Utils.getDirectory(id);
					// A descriptor whose file is in the folder goes into fdts keyed by name; one
					// whose file is gone is deleted. Two descriptors with the same name make Add
					// throw, which ends this pass through the catch below.
					for(int j = 0; dir.fileID != null && j < dir.fileID.Length; j++)
					{
						fdt2 = Utils.getFile(dir.fileID[j]);
						if(fdt2 != null)
						{
							if(actual[fdt2.fileName] != null)
							{
								// file is there
								Logger.getInstance().log(Logger.DEBUG, "fdt:" + fdt2.fileName);
								fdts.Add(fdt2.fileName, fdt2);
							}
							else
							{
								// file has been del'ed locally
								Utils.deleteObject(fdt2.objectID);
							}
						}
					}
					// A file on disk without a descriptor gets a new descriptor at version "0". A
					// file whose write time differs from its descriptor gets its version raised.
					foreach(string fileName in actual.Keys)
					{
						System.IO.FileInfo fi = (System.IO.FileInfo)actual[fileName];
						fdt2 = (FileDescriptorType)fdts[fi.Name];
						if(fdt2 == null)
						{
							// no descriptor was found, therefore it is a new file
							Logger.getInstance().log(Logger.DEBUG, "new file situation");
							fdt2 = new FileDescriptorType();
							fdt2.fileVersion = "0";
							fdt2.objectID = Guid.NewGuid().ToString();
							// add to directory
							dir.fileID = Utils.addStringToArray(dir.fileID, fdt2.objectID);
							Utils.writeDirectory(dir);
							Logger.getInstance().log(Logger.DEBUG, "three:" + dir.objectID);

							// modify it
							fdt2.fileName = fi.Name;
							fdt2.fileSize = fi.Length +"";
							fdt2.lastModified = fi.LastWriteTime;
							// send to all concerned
							if(fi.Length > 20)
							{
								// Files of 20 bytes or fewer are recorded but not sent.
								this.sendFileMessage(fdt2);
							}
							Utils.writeFile(fdt2);
						}
						else if(fi.LastWriteTime.CompareTo(fdt2.lastModified) != 0)
						{
							// file was modified locally
							Logger.getInstance().log(Logger.DEBUG, "file update situation: file: " + fi.LastWriteTime + ", fdt: " + fdt2.lastModified);
							// update descriptor
							fdt2.fileSize = fi.Length +"";
							// The version is kept as a decimal string, so "3" becomes "4"; a
							// non-numeric version makes int.Parse throw and ends the pass.
							fdt2.fileVersion = (int.Parse(fdt2.fileVersion) + 1)+"";
							fdt2.lastModified = fi.LastWriteTime;
							// send to all concerned
							if(fi.Length > 20)
							{
								this.sendFileMessage(fdt2);
							}
							Utils.writeFile(fdt2);
						}
					}
				}
				catch(Exception e)
				{
					Logger.getInstance().log(Logger.ERROR, "Unexpected error processing local files:" + e.Message);
				}
			}
			Logger.getInstance().log(Logger.INFO, "dir thread for \"" + dir.folderName + "\" finishing.");
		}

		public void enqueue(FileUpdateMessageType fileUpdate)
		{
			this.q.Enqueue(fileUpdate);
		}

		/// <summary>
		/// Resolves both paths with GetFullPath so ".." parts are collapsed, then requires the file
		/// path to start with the folder plus a trailing separator, ignoring case. With folder
		/// C:\s\docs, "a.txt" gives C:\s\docs\a.txt and passes, while "..\x.txt" gives C:\s\x.txt
		/// and fails. An empty or null name fails at once.
		/// </summary>
		private static bool isInsideFolder(string folder, string fileName)
		{
			if(fileName == null || fileName.Length == 0)
			{
				return false;
			}
			string baseFull = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(folder + '\\' + fileName);
			return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// For each readable user that exists, reads the file afresh and hands the bytes to
		/// Controller.sendFileMessage. If the size on disk no longer matches the descriptor's
		/// fileSize, it stops for this user and every later one.
		/// </summary>
		private void sendFileMessage(FileDescriptorType fdt)
		{
			Logger.getInstance().log(Logger.DEBUG, "in thread.send file message");
			dir = Utils.getDirectory(id);
			for(int i = 0; dir.readableByUserID != null && i < dir.readableByUserID.Length; i++)
			{
				UserDescriptorType user = Utils.getUser(dir.readableByUserID[i]);
				if(user != null)
				{
					System.IO.FileInfo fi = new System.IO.FileInfo(dir.folderLocation + '\\' + dir.folderName + '\\' + fdt.fileName);
					if(!fdt.fileSize.Equals(fi.Length + ""))
					{
						Logger.getInstance().log(Logger.DEBUG, "in send file mes, sizes not eq");
						return;
					}
					// this code is located inside the loop in case we want to change
					// send messages to every receiver in different threads
					System.IO.FileStream fis = new System.IO.FileStream(dir.folderLocation + '\\' + dir.folderName + '\\' + fdt.fileName,
						System.IO.FileMode.Open);
					// The buffer is sized to the length checked just above and filled by a single
					// Read call.
					byte[] b = new byte[(int)fi.Length];
					Logger.getInstance().log(Logger.DEBUG, "now?");
					try
					{
						fis.Read(b, 0, (int)fi.Length);
					}
					finally
					{
						fis.Close();
					}
					Logger.getInstance().log(Logger.DEBUG, "now!");
					Controller.getInstance().sendFileMessage(user, dir.folderName, fdt, b);
				}
			}
		}
	}
}
