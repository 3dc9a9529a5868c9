// Stand-in for the route service and its relay, which can't be had: one console program on
// loopback that keeps its state in memory and answers the client's SOAP RPC calls with the
// client's own wire types. Usage: RouteServer.exe [port] (8231 by default).
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using daldavel.XMLRouteClient;

class RouteServer
{
	class Account { public string id, name, passphrase; public int free = 100, prepaid = 0; public DateTime seen = DateTime.Now; }

	class Refusal : Exception {
		public errorCodeType code;
		public Refusal(errorCodeType code, string message) : base(message) { this.code = code; }
	}

	static Hashtable accounts = new Hashtable();   // identity id -> Account
	static Hashtable sessions = new Hashtable();   // session id -> Account
	static Hashtable routed = new Hashtable();     // message id -> descriptor routed, not yet put
	static ArrayList stored = new ArrayList();     // putRequestType, until the recipient confirms
	static string relayURL;

	static void Main(string[] args)
	{
		string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8231") + "/";
		relayURL = prefix + "relay/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("route service stand-in listening on " + prefix);
		while (true) {
			HttpListenerContext context = listener.GetContext();
			try {
				serve(context);
			}
			catch (Exception e) {
				Console.WriteLine("bad request: " + e.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
	}

	/// <summary>
	/// The Body holds one element named after the operation, whose child arg carries the request
	/// XML; the answer carries the response XML in opReturn.
	/// </summary>
	static void serve(HttpListenerContext context)
	{
		XmlDocument request = new XmlDocument();
		request.Load(context.Request.InputStream);
		XmlElement call = (XmlElement)request.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");
		string op = call.LocalName;
		Console.WriteLine(op);
		string answer = Utils.requestToStringWriter(handle(op, call.GetElementsByTagName("arg")[0].InnerText), responseType(op)).ToString();
		XmlDocument response = new XmlDocument();
		response.LoadXml("<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'>"
			+ "<soap:Body><ns:" + op + "Response xmlns:ns='" + call.NamespaceURI + "'>"
			+ "<" + op + "Return xsi:type='xsd:string'/></ns:" + op + "Response></soap:Body></soap:Envelope>");
		response.GetElementsByTagName(op + "Return")[0].InnerText = answer;
		byte[] bytes = Encoding.UTF8.GetBytes(response.OuterXml);
		context.Response.ContentType = "text/xml; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static Type responseType(string op)
	{
		if (op == "getAccountStatus") return typeof(accountStatusResponseType);
		if (op == "getNotifications") return typeof(notificationResponseType);
		if (op == "findUsers") return typeof(findResponseType);
		return typeof(routeRequestType).Assembly.GetType("daldavel.XMLRouteClient." + op + "ResponseType", true);
	}

	/// <summary>Answers the call, or its type's error response when it is refused.</summary>
	static object handle(string op, string xml)
	{
		try {
			switch (op) {
				case "createAccount": return createAccount((createAccountRequestType)read(xml, typeof(createAccountRequestType)));
				case "createSession": return createSession((createSessionRequestType)read(xml, typeof(createSessionRequestType)));
				case "findUsers": return findUsers((findRequestType)read(xml, typeof(findRequestType)));
				case "getAccountStatus": return getAccountStatus((accountStatusRequestType)read(xml, typeof(accountStatusRequestType)));
				case "routeRequest": return routeRequest((routeRequestType)read(xml, typeof(routeRequestType)));
				case "getNotifications": return getNotifications((notificationRequestType)read(xml, typeof(notificationRequestType)));
				case "confirmReceipt": return confirmReceipt((confirmReceiptType)read(xml, typeof(confirmReceiptType)));
				case "put": return put((putRequestType)read(xml, typeof(putRequestType)));
				case "get": return get((getRequestType)read(xml, typeof(getRequestType)));
			}
			throw new ArgumentException("unknown operation " + op);
		}
		catch (Refusal r) {
			Console.WriteLine(" refused: " + r.code + " " + r.Message);
			object response = Activator.CreateInstance(responseType(op));
			errorResponseType error = new errorResponseType();
			error.errorCode = r.code;
			error.errorMessage = r.Message;
			response.GetType().GetField("isError").SetValue(response, true);
			response.GetType().GetField("error").SetValue(response, error);
			return response;
		}
	}

	static object read(string xml, Type type)
	{
		try {
			return Utils.stringReaderToResponse(xml, type);
		}
		catch (InvalidOperationException) {
			throw new Refusal(errorCodeType.GENERAL, "unreadable request");
		}
	}

	static void require(params object[] fields)
	{
		foreach (object field in fields) {
			if (field == null) throw new Refusal(errorCodeType.GENERAL, "a required field is missing");
		}
	}

	static Account session(string sessionID)
	{
		require(sessionID);
		Account account = (Account)sessions[sessionID];
		if (account == null) throw new Refusal(errorCodeType.SECURITY, "unknown session");
		account.seen = DateTime.Now;
		return account;
	}

	static createAccountResponseType createAccount(createAccountRequestType r)
	{
		require(r.userName, r.userPassphrase);
		Account account = new Account();
		account.id = Guid.NewGuid().ToString();
		account.name = r.userName;
		account.passphrase = r.userPassphrase;
		accounts[account.id] = account;
		createAccountResponseType response = new createAccountResponseType();
		response.identityID = account.id;
		return response;
	}

	static createSessionResponseType createSession(createSessionRequestType r)
	{
		require(r.identityID, r.userPassphrase);
		Account account = (Account)accounts[r.identityID];
		if (account == null || account.passphrase != r.userPassphrase) throw new Refusal(errorCodeType.SECURITY, "wrong identity or passphrase");
		createSessionResponseType response = new createSessionResponseType();
		response.sessionID = Guid.NewGuid().ToString();
		sessions[response.sessionID] = account;
		account.seen = DateTime.Now;
		return response;
	}

	static findResponseType findUsers(findRequestType r)
	{
		require(r.query);
		if (r.sessionID != null) session(r.sessionID);
		ArrayList users = new ArrayList();
		foreach (Account account in accounts.Values) {
			if (account.name.IndexOf(r.query) < 0) continue;
			userInfoType user = new userInfoType();
			user.identityID = account.id;
			user.identityName = account.name;
			user.secondsSinceLastSeen = (long)(DateTime.Now - account.seen).TotalSeconds;
			users.Add(user);
		}
		findResponseType response = new findResponseType();
		if (users.Count > 0) response.user = (userInfoType[])users.ToArray(typeof(userInfoType));
		return response;
	}

	static accountStatusResponseType getAccountStatus(accountStatusRequestType r)
	{
		Account account = session(r.sessionID);
		accountStatusResponseType response = new accountStatusResponseType();
		response.freeMessages = account.free.ToString();
		response.prepaidMessages = account.prepaid.ToString();
		return response;
	}

	/// <summary>Spends one message, free ones first, and names the relay to put it to.</summary>
	static routeRequestResponseType routeRequest(routeRequestType r)
	{
		Account account = session(r.sessionID);
		messageDescriptorType md = r.messageDescriptor;
		require(md);
		require(md.identityFromID, md.identityToID, md.messageID);
		if (md.identityFromID != account.id) throw new Refusal(errorCodeType.SECURITY, "the sender is not the session's identity");
		if (accounts[md.identityToID] == null) throw new Refusal(errorCodeType.GENERAL, "unknown recipient");
		if (account.free > 0) account.free--;
		else if (account.prepaid > 0) account.prepaid--;
		else throw new Refusal(errorCodeType.ACCOUNT_STATUS, "no messages left");
		routed[md.messageID] = md;
		routeRequestResponseType response = new routeRequestResponseType();
		response.targetURL = relayURL;
		return response;
	}

	static putResponseType put(putRequestType r)
	{
		require(r.messageDescriptor, r.payload);
		require(r.messageDescriptor.messageID);
		messageDescriptorType md = (messageDescriptorType)routed[r.messageDescriptor.messageID];
		if (md == null || md.identityFromID != r.messageDescriptor.identityFromID || md.identityToID != r.messageDescriptor.identityToID) {
			throw new Refusal(errorCodeType.SECURITY, "message was not routed");
		}
		routed.Remove(md.messageID);
		stored.Add(r);
		return new putResponseType();
	}

	static notificationResponseType getNotifications(notificationRequestType r)
	{
		Account account = session(r.sessionID);
		ArrayList notifications = new ArrayList();
		foreach (putRequestType message in stored) {
			if (message.messageDescriptor.identityToID != account.id) continue;
			notificationType notification = new notificationType();
			notification.messageDescriptor = message.messageDescriptor;
			notification.URL = relayURL;
			notifications.Add(notification);
		}
		notificationResponseType response = new notificationResponseType();
		if (notifications.Count > 0) response.notification = (notificationType[])notifications.ToArray(typeof(notificationType));
		return response;
	}

	static putRequestType find(messageDescriptorType md)
	{
		require(md);
		foreach (putRequestType message in stored) {
			if (message.messageDescriptor.messageID == md.messageID) return message;
		}
		throw new Refusal(errorCodeType.GENERAL, "no such message");
	}

	static getResponseType get(getRequestType r)
	{
		putRequestType message = find(r.messageDescriptor);
		getResponseType response = new getResponseType();
		response.messageID = message.messageDescriptor.messageID;
		response.payload = message.payload;
		return response;
	}

	static confirmReceiptResponseType confirmReceipt(confirmReceiptType r)
	{
		Account account = session(r.sessionID);
		putRequestType message = find(r.messageDescriptor);
		if (message.messageDescriptor.identityToID != account.id) throw new Refusal(errorCodeType.SECURITY, "not the recipient");
		stored.Remove(message);
		return new confirmReceiptResponseType();
	}
}
