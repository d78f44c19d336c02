using System;
using System.Windows;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Commands.GlobalMessages
{
	/// <summary>Global message that opens the online purchase site</summary>
	[Prism.Runtime.AES.CommandSettingsAttribute(PurchaseOnline.Key)]
	public class PurchaseOnline : Message
	{
		#region === public members ===
		/// <summary>The name of this message action</summary> 
		public const String Key = "PurchaseOnline";
		#endregion

		#region === constructor and lifetime ===

		/// <summary>Default constructor</summary>
		public PurchaseOnline(): base(null)
		{
			// Runs asynchronously so opening the purchase page does not hold up the caller.
			this.Asynch = true;
		}

		/// <summary>Context constructor</summary>
		/// <param name="doc">Document in which this message operates</param>
		public PurchaseOnline(Messenger doc): base (doc)
		{
			// Kept asynchronous for the same reason as the default constructor.
			this.Asynch = true;
		}
		#endregion

		#region === execution methods ===

		/// <summary>
		/// This is a simple call for a global command that opens our purchase online site.
		/// Conceivably this can be called from anywhere in the app code, hence the reason it is global.
		/// </summary>
		public override void ExecutionBody()
		{
			// The message does nothing beyond opening the purchase site, so it works with or
			// without a document.
			OnlineServices.GotoPurchasePrism();

		}
		#endregion
	}
}
