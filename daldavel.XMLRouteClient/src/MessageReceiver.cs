/*
 * Background poller that asks the routing server for pending notifications, sleeping 11 seconds
 * between polls. For each notification it fetches the message from the relay URL named there,
 * hands it to the subscribers of OnMessageReceived, and then confirms receipt. The constructor
 * starts the thread at once with the given session id. It is a background thread, so it does not
 * keep the process alive, and stop aborts it. A message is confirmed only after its handler
 * returns without throwing, so a failure in fetching, handling or confirming leaves it unconfirmed
 * for a later poll.
 */
using System;
using System.Threading;
using System.Xml.Serialization;


namespace daldavel.XMLRouteClient
{
	public class MessageReceiver
	{
		public delegate void MessageHandler(Message m);
		/*
		 * This event notification is called when a message is available.
		 */
		public event MessageHandler OnMessageReceived;
		/// <summary>
		/// Routing server proxy used by getNotifications and confirmMessage; getMessage makes its
		/// own relay proxy for each notification.
		/// </summary>
		private ClientSuperserverImplService proxy = null;
		private Thread messageThread = null;
		private String sessionID = null;
		private static MessageReceiver instance = null;
		/// <summary>
		/// The thread starts inside the constructor; a message that arrives before a handler is
		/// subscribed stays unconfirmed, so a later poll delivers it.
		/// </summary>
		public MessageReceiver (string sid, bool secure) {
			sessionID = sid;
			proxy = new ClientSuperserverImplService(secure);
			messageThread = new Thread(new ThreadStart(doWork));
			messageThread.IsBackground = true;
			messageThread.Start();
		}
		/// <summary>
		/// Two catch levels: the inner one keeps a bad notification from stopping the rest of the
		/// batch, and the outer one covers a failed notification request.
		/// </summary>
		private void doWork() {
			Console.WriteLine("message thread started");
			while (true) {
				Console.WriteLine("message thread working");
				try {
					notificationType[] notifs = getNotifications(sessionID);
					// The array is null when the reply lists no notification elements, meaning
					// nothing is pending.
					if (notifs == null) {
						Console.WriteLine("no notifications.");
					}
					else {
						for (int i = 0; i < notifs.Length; i++) {
							Console.WriteLine("processing notification for message id:"+notifs[i].messageDescriptor.messageID+
								", URL: "+notifs[i].URL);
							try {
								Message m = getMessage(notifs[i]);
								if (OnMessageReceived == null) {
									Console.WriteLine("nobody subscribed to receive message:"+m);
									continue;
								}
								else {
									OnMessageReceived(m);
								}
								// Reached only after the handler returns; if the handler throws,
								// the inner catch logs it and this confirm is skipped.
								confirmMessage(sessionID,notifs[i].messageDescriptor);
							}
							catch (Exception e) {
								Console.WriteLine("Exception in message receiving thread (inner loop):"+e.Message);
							}
						}
					}
				}
				catch (Exception e) {
					Console.WriteLine("Exception in message receiving thread (outside loop):"+e.Message);
				}
				
				// The sleep follows every poll, failed ones included, so an unreachable server is
				// retried every 11 seconds rather than in a tight loop.
				Thread.Sleep(11000);
			}
		}
		public void stop() {
			 // Locking on this keeps two concurrent stop calls from interleaving between the
			 // IsAlive check and Abort.
			 lock(this) {
				 if (!messageThread.IsAlive) {
					 Console.WriteLine("thread is already dead.");
					 return;
				 }
				 Console.WriteLine("aborting message thread...");
				 // Thread.Abort raises ThreadAbortException inside doWork; the runtime raises it
				 // again at the end of any handler that catches it, so the thread ends.
				 messageThread.Abort();
			 }
		}

		/// <summary>
		/// Serializes a get request holding the notification's descriptor, posts it to the relay at
		/// the notification's URL, and parses the reply. An ApplicationException from these steps
		/// is rethrown as GeneralException with the same message. An error reply becomes a typed
		/// exception through Utils.throwError.
		/// </summary>
		private Message getMessage(daldavel.XMLRouteClient.notificationType notification)
		{
			getResponseType responseType = null;
			try {
				getRequestType requestType = new getRequestType();
				requestType.messageDescriptor = notification.messageDescriptor;		
				ClientRelayImplService proxy = new ClientRelayImplService(notification.URL);
				string resp = proxy.get(Utils.requestToStringWriter(requestType,typeof(getRequestType)).ToString());
				responseType = (getResponseType)Utils.stringReaderToResponse(resp, typeof(getResponseType));
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			
			// The relay must answer with the message id the notification named; a mismatch raises
			// SecurityException instead of delivering a different message.
			if (!responseType.messageID.Equals(notification.messageDescriptor.messageID)) {
				throw new SecurityException("message id does not match expected one!");
			}
			// Sender and recipient come from the notification, because the relay reply carries
			// only the id and the payload.
			return new Message(notification.messageDescriptor.identityFromID, 
				notification.messageDescriptor.identityToID, 
				responseType.messageID, 
				responseType.payload.content);
		}
		/// <summary>
		/// Returns the server's notification array, which may be null; errors come out as
		/// exceptions, never as a return value.
		/// </summary>
		private notificationType[] getNotifications(String sid) {
			notificationResponseType responseType = null;
		
			try {
				notificationRequestType requestType = new notificationRequestType();
				requestType.sessionID = sid;
				string resp = proxy.getNotifications(Utils.requestToStringWriter(requestType,typeof(notificationRequestType)).ToString());
				responseType = (notificationResponseType)Utils.stringReaderToResponse(resp, typeof(notificationResponseType));
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
			return responseType.notification;
		}
		/// <summary>
		/// Tells the routing server that the message was handled, under the same session; the reply
		/// carries nothing but the error fields.
		/// </summary>
		private void confirmMessage(String sid, messageDescriptorType md) {
			confirmReceiptResponseType responseType = null;
			
			try {
				confirmReceiptType requestType = new confirmReceiptType();
				requestType.messageDescriptor = md;
				requestType.sessionID = sid;
				string resp = proxy.confirmReceipt(Utils.requestToStringWriter(requestType,typeof(confirmReceiptType)).ToString());
				responseType = (confirmReceiptResponseType)Utils.stringReaderToResponse(resp, typeof(confirmReceiptResponseType));
			}
			catch (ApplicationException e) {
				throw new GeneralException(e.Message);
			}
			
			if (responseType.isError) {
				String errorCode = responseType.error.errorCode.ToString();
				String errorMessage = responseType.error.errorMessage;
				
				Utils.throwError(errorCode, errorMessage);
			}
		}
	}
}
