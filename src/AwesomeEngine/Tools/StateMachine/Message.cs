/*
 * Plain data handed to StateMachine.HandleMessage and then to the current state's OnMessage; it
 * names the sender, the receiver and the message type.
 */
using UnityEngine;

namespace AwesomeEngine.Tools.StateMachine
{
	public struct Message {
		/// <summary>
		/// Entity sending this message
		/// </summary>
		public GameObject sender;
		
		/// <summary>
		/// Entity receiving this message
		/// </summary>
		public GameObject receiver;
	
		/// <summary>
		/// Type of message being delivered
		/// </summary>
		public MessageType messageType;
		
		public Message(GameObject sender, GameObject receiver, MessageType messageType)
		{
			this.sender = sender;
			this.receiver = receiver;
			this.messageType = messageType;
		}
	}
}
