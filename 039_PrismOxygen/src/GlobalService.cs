/*
 * Exposes licensing and tracking operations as web service calls and hands each one to the
 * LicenseController or TrackingController singleton through the RunSafe method inherited from
 * WebServiceBase. GetLicense fetches the license text and returns it as an in-memory byte stream
 * with the licensing content type set on the response. The tracking methods pass the caller's
 * stream or campaign id straight through, while CheckUpdates and GetTracking throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.ServiceModel.Web;
using System.Runtime.CompilerServices;
using Prism.Licensing;
using Prism.Oxygen.Contracts;
using Prism.Runtime.Base.Tools;
using Prism.Oxygen.Controllers;

namespace Prism.Oxygen
{
    public class GlobalService : WebServiceBase, ILicenseService, ITrackingService, IUpgradeService
    {
        #region ILicenseService Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream GetLicense()
        {
            // Starts empty so a response is still streamed if the lambda never assigns it.
            var decriptedLicense = string.Empty;
            RunSafe(() =>
            {
                decriptedLicense = LicenseController.Instance.GetOxygenLicense();
            });
            return StreamOut(decriptedLicense);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Stream StreamOut(string str)
        {
            var utf8 = System.Text.Encoding.GetEncoding(LicenseManagement.CharSet);
            // Current is null outside a WCF request, so the header is set only when there is a
            // response to set it on; the bytes are returned either way.
            if (null != WebOperationContext.Current)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = LicenseManagement.ContentType;
            }
            var bytes = utf8.GetBytes(str);
            // The new MemoryStream starts at position zero, so the reader gets the whole encoded
            // text.
            return new MemoryStream(bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshLicense()
        {
            // The method group reads LicenseController.Instance here, before RunSafe runs, unlike
            // the lambdas elsewhere that read Instance inside it.
            RunSafe(LicenseController.Instance.Refresh);
        }

        #endregion

        #region ITrackingService Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PushTracking(Stream trackObject)
        {
            RunSafe(() =>
            {
                TrackingController.Instance.PushTrack(trackObject);
            });
        }

		/// <summary>
		/// Forward to marketo
		/// </summary>
		/// <param name="trackObject">Tracking Object</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushToMarketo(Stream trackObject)
		{
			RunSafe(()=>
				TrackingController.Instance.PushToMarketo( trackObject ) );
		}

        /// <summary>
		/// Forward to marketo
		/// </summary>
		/// <param name="cid">Campaign id</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PushCampaignToMarketo(string cid)
        {
            RunSafe(() =>
                TrackingController.Instance.PushToMarketo(cid));
        }

		#endregion

		#region IUpgradeService Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Stream CheckUpdates()
        {
            throw new NotSupportedException();
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetTracking()
        {
            throw new NotSupportedException();
        }
    }
}
