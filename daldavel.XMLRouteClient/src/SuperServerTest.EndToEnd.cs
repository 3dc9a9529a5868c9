/*
 * End-to-end tests that run against the live service through SuperServerConnector and
 * MessageReceiver. They create an account and a session, hit the error paths by catching the
 * expected exception types, check the message balance, and send a message to the user's own id. A
 * receiver callback stores that message in the shared received field, and the test thread checks
 * the field after fixed sleeps, so results depend on timing and on the service's state.
 */
using System;
using System.Threading;
using System.Collections;
using System.Reflection;
using dotUnit.Framework;
namespace daldavel.XMLRouteClient{
	public partial class SuperServerTest :TestCase 
	{
		string testMessage = "Hello, how are you?fasfsafsafsadfsdafsdaf fdf df dfd fdfd f";
		/// <summary>
		/// Written on the receiver's callback thread and read on the test thread after the waits.
		/// </summary>
		Message received = null;

		public void TestThis(){
			Assertion.AssertTrue(true);
		}

		public void TestBig(){
			bool secure = true;
			Console.WriteLine(" *** TestCreateAccount ***");
			SuperServerConnector connector = new SuperServerConnector(secure);
			string userID =  connector.createAccount("user22","password22");
			Console.WriteLine("got id:" + userID);
			
			try{
				connector.createAccount(null,null);
			}catch(GeneralException ge){
				Console.WriteLine("good exception:" + ge.Message);
			}
			Console.WriteLine(" *** TestCreateSession ***");

			string sessionID =  connector.createSession(userID,"password22");
			Console.WriteLine("got session:" + sessionID);
			try{
				sessionID =  connector.createSession(userID,"sdfggfggsdgg");
			}catch(SecurityException se){
				Console.WriteLine("good exception:" + se.Message);
			}

			try{
				connector.createSession(null,null);
			}catch(GeneralException ge){
				Console.WriteLine("good exception:" + ge.Message);
			}
			Console.WriteLine(" *** test get msg balance *** ");
			ArrayList bal = connector.getMessageBalance(sessionID);
			// Element 0 is the message count and element 1 a second counter; both arrive as
			// objects and are parsed through ToString.
			int m= int.Parse(bal[0].ToString());
			int s = int.Parse(bal[1].ToString());
			// 100 holds only for a fresh account; the single send below brings it to 99.
			Assertion.AssertTrue(m == 100);
			Assertion.AssertTrue(s == 0);
			
			try{
				bal = connector.getMessageBalance("adfdsgdsg");
			}catch(SecurityException se){
				Console.WriteLine("good exception:" + se.Message);
			}
			Console.WriteLine(" *** TestFindUsers *** ");
			User[] users = connector.findUsers(sessionID,"user22");
			Assertion.AssertTrue(users.Length > 0 );
			for(int i=0;i<users.Length;i++){
				Console.WriteLine(users[i].getUserID() + " " + users[i].getName()+ " "+  users[i].getSecondsSinceLastSeen());
			}

			
			try{
				users = connector.findUsers(null,null);
			}catch(GeneralException ge){
				Console.WriteLine("good exception:" + ge.Message);
			}

			users = connector.findUsers(sessionID,"sdgdsgdsgsdfgsdfgdf");
			// A search with no match may come back as null or as an empty array, and both pass.
			Assertion.AssertTrue(users == null || users.Length == 0);
		
			try{
				users = connector.findUsers("dsgdsgdgdsg","dfdggdgdsgn");
			}catch(SecurityException se){
				Console.WriteLine("good exception:" + se.Message);
			}

			Console.WriteLine(" *** TestSend ***");
			try{
				connector.sendMessage("sid","fromid","toid","message");
			}catch(SecurityException se){
				Console.WriteLine("good exception:" + se.Message);
			}

			// Sender and recipient are the same user, so the receiver on this session should get
			// it.
			connector.sendMessage(sessionID,userID,userID,testMessage);
			bal = connector.getMessageBalance(sessionID);
			m= int.Parse(bal[0].ToString());
			Assertion.AssertTrue(m == 99);

			 MessageReceiver receiver= new MessageReceiver(sessionID,secure);
			// set a hook so that all receieved Messages will be processed
			 receiver.OnMessageReceived += new  MessageReceiver.MessageHandler(TestMessageReceived);
			// 22 seconds gives the receiver time to poll and call the handler.
			Thread.Sleep(22000);
			receiver.stop();
			// The repeated stop checks that a second call does not throw; if it throws, the test
			// fails here.
			receiver.stop();
			Assertion.AssertTrue(received != null && received.getMessageText().Equals(testMessage));
			

		}
		/// <summary>
		/// A message is kept on the service until a handler takes it: the first poll finds nobody
		/// subscribed and the second can't reach the service, yet the third delivers it.
		/// </summary>
		public void testLateReceipt(){
			SuperServerConnector connector = new SuperServerConnector(true);
			string userID =  connector.createAccount("user23","password23");
			string sessionID =  connector.createSession(userID,"password23");
			connector.sendMessage(sessionID,userID,userID,testMessage);
			MessageReceiver receiver= new MessageReceiver(sessionID,true);
			Thread.Sleep(5000);
			// Reads MessageReceiver's private field "proxy" by reflection; if that field is
			// renamed, GetField returns null and this line throws.
			ClientSuperserverImplService proxy = (ClientSuperserverImplService)typeof(MessageReceiver).GetField("proxy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(receiver);
			string url = proxy.Url;
			// Points the receiver at a local port where its polls fail, then restores the saved
			// Url after 11 seconds.
			proxy.Url = "http://127.0.0.1:1/services/XMLRouteClientSuperServerService";
			Thread.Sleep(11000);
			proxy.Url = url;
			receiver.OnMessageReceived += new  MessageReceiver.MessageHandler(TestMessageReceived);
			// Waits at most 20 seconds and stops early once the handler has set received.
			for (int i = 0; i < 20 && received == null; i++) {
				Thread.Sleep(1000);
			}
			receiver.stop();
			Assertion.AssertTrue(received != null && received.getMessageText().Equals(testMessage));
		}
		private void TestMessageReceived(Message m){
			Console.WriteLine("processing received message:" + m );
			// Runs on the receiver's callback; TestBig checks what it kept.
			received = m;
		}
		
	}
}
