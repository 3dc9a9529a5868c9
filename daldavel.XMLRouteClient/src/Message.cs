/*
 * Immutable record of one delivered message, holding the sender id, recipient id, message id and
 * text. All four are set once in the constructor and read through getters.
 */
namespace daldavel.XMLRouteClient
{
	public class Message
	{
		private string fromID = null;
		private string toID = null;
		private string messageID = null;
		private string messageText = null;
		
		public Message (string fromid, string toid, string mid, string mtext) {
			// Any null argument fails with GeneralException, so none of the getters can return
			// null.
			if (fromid == null || toid == null || mid == null || mtext == null) {
				throw new GeneralException("message arguments cannot be null");
			}
			fromID = fromid;
			toID = toid;
			messageText = mtext;
			messageID = mid;
		}
		public string getFromID() {
			return fromID;
		}
		public string getToID() {
			return toID;
		}
		public string getMessageID() {
			return messageID;
		}
		public string getMessageText() {
			return messageText;
		}
		public override string ToString()
		{
			return "\n******************* Message\n from:"+fromID+
				"\n to: "+toID+"\n id: "+messageID+"\n text: "+messageText;
		}
	}

}
