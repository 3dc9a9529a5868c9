/*
 * Client facade for the routing server. Each public method builds a request object, serializes it
 * to XML text with Utils, sends it through the server proxy, and parses the reply; an error reply
 * becomes a typed exception through Utils.throwError. Sending has two phases: the routing server
 * is first asked for a relay URL for the message descriptor, and the body is then put to that
 * relay under the same descriptor. createAccount returns the identity id that createSession takes,
 * and createSession supplies the session id the other calls carry.
 */
using System;
using System.Net;
using System.Collections;

namespace daldavel.XMLRouteClient
{
	public class SuperServerConnector
	{	
		/// <summary>
		/// One routing server proxy reused by every method; relay proxies are made fresh for each
		/// send.
		/// </summary>
		ClientSuperserverImplService proxy = null;
		public SuperServerConnector(bool secure)
		{
			// ServicePointManager.CertificatePolicy is static, so building any connector changes
			// certificate checking for every web request in the process.
			System.Net.ServicePointManager.CertificatePolicy = new MyCertificateValidation();
			proxy = new ClientSuperserverImplService(secure);
		}
		/** Send a message, identified by its fromid, and to the given 
		 *  id.  You must have a created sessionID in order to send the 
		 *  message since you authenticate via a static password that gives you
		 *  the ability to create these session ID's.
		 */
		public void sendMessage(string sid, string fromid, string toid, string message) {
			// Passing a null id makes the five-argument overload generate a GUID for the message.
			sendMessage(sid, fromid, toid, message, null);
		}
		public void sendMessage(string sid, string fromid, string toid, string message, string mid) {
			routeRequestType requestType = null;
			routeRequestResponseType responseType = null;
			
			putRequestType putRequest = null;
			putResponseType putResponse = null;
			messageDescriptorType md = null;
			payloadType p = null;
			
			try {
				requestType = new routeRequestType();
				requestType.sessionID = sid;
				md = new messageDescriptorType();
				md.identityFromID = fromid;
				md.identityToID = toid;
				// A null mid gives a new GUID in its 36-character dashed form; an id supplied by
				// the caller is sent unchanged.
				if (mid == null) {
					md.messageID = Guid.NewGuid().ToString();
				}
				else {
					md.messageID = mid;
				}
				Console.WriteLine("new message id"+md.messageID);
				requestType.messageDescriptor = md;
				string resp = proxy.routeRequest(Utils.requestToStringWriter(requestType,typeof(routeRequestType)).ToString());
				responseType = (routeRequestResponseType)Utils.stringReaderToResponse(resp, typeof(routeRequestResponseType));
				
			}
			catch (ApplicationException e) {
				// Only ApplicationException is rewrapped; exceptions of other types from the proxy
				// or the serializer pass through as they are.
				throw new GeneralException(e.Message);
			}

			// Reached only when the request did not throw, so responseType is set here.
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			// The relay URL is used as a base address, so it must end in a separator for the
			// appended service name to form a valid path.
			string targetURL = responseType.targetURL;
			Console.WriteLine("got url: "+targetURL);
			try {
				putRequest = new putRequestType();
				// The put reuses the same descriptor object that was routed, so sender, recipient
				// and id match what the routing server accepted.
				putRequest.messageDescriptor = md;
				p = new payloadType();
				p.content = message;
				putRequest.payload = p;
				
				// This local proxy hides the routing server field for the rest of the block and
				// talks only to the relay.
				ClientRelayImplService proxy = new ClientRelayImplService(targetURL);
				string resp = proxy.put(Utils.requestToStringWriter(putRequest,typeof(putRequestType)).ToString());
				putResponse = (putResponseType)Utils.stringReaderToResponse(resp, typeof(putResponseType));
				
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			if (putResponse.isError) {
				String errorCode = putResponse.error.errorCode.ToString();
				String errorMessage = putResponse.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
		}
		/** create a session id that can be
		 * used to send messages and receive notifications.
		 */
		public string createSession(string id, string password) {
			createSessionResponseType responseType = null;
			try {
				
				createSessionRequestType requestType = new createSessionRequestType();
				requestType.identityID = id;
				requestType.userPassphrase = password;
				string resp = proxy.createSession(Utils.requestToStringWriter(requestType,typeof(createSessionRequestType)).ToString());
				responseType = (createSessionResponseType)Utils.stringReaderToResponse(resp, typeof(createSessionResponseType));
				
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			return responseType.sessionID;
		}
		
		/** get the prepaid and the free message count.
		 */
		public ArrayList getMessageBalance(string sid) {
			accountStatusResponseType responseType = null;
			
			try {
				
				accountStatusRequestType requestType = new accountStatusRequestType();
				requestType.sessionID = sid;
				string resp = proxy.getAccountStatus(Utils.requestToStringWriter(requestType,typeof(accountStatusRequestType)).ToString());
				responseType = (accountStatusResponseType)Utils.stringReaderToResponse(resp, typeof(accountStatusResponseType));
				
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			// The order is fixed: index 0 holds the free count and index 1 the prepaid count, both
			// as strings.
			ArrayList resultList = new ArrayList();
			resultList.Add(responseType.freeMessages);
			resultList.Add(responseType.prepaidMessages);

			return resultList;
		}

		/** search for a list of users.  the sessionID is optional, but,
		 * if it is not present, the id's in the user objects that are given back are not authenticated
		 */
		public User[] findUsers(string sid, string q) {
			findResponseType responseType = null;
			
			try {
				
				findRequestType requestType = new findRequestType();
				requestType.query = q;
				requestType.sessionID = sid;
				string resp = proxy.findUsers(Utils.requestToStringWriter(requestType,typeof(findRequestType)).ToString());
				responseType = (findResponseType)Utils.stringReaderToResponse(resp, typeof(findResponseType));
				
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			// A reply with no user elements gives a null array, and the method returns null rather
			// than an empty array, so callers must check for it.
			userInfoType[] users = responseType.user;
			if (users == null) {
				return null;
			}
			// Each userInfoType becomes a User, in the order the server listed them.
			User[] toReturn = new User[users.Length];
			for (int i = 0; i < users.Length; i++) {
				toReturn[i] = new User(users[i].identityID,users[i].identityName,users[i].secondsSinceLastSeen);
			}
			return toReturn;
			
		}
		
		/** create a new user account.
		 */
		public string createAccount (string username, string password) {
			createAccountResponseType responseType = null;
			try {
				
				createAccountRequestType requestType = new createAccountRequestType();
				requestType.userName = username;
				requestType.userPassphrase = password;
				string resp = proxy.createAccount(Utils.requestToStringWriter(requestType,typeof(createAccountRequestType)).ToString());
				responseType = (createAccountResponseType)Utils.stringReaderToResponse(resp, typeof(createAccountResponseType));
				
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			return responseType.identityID;
		}

	} // end of class
}
