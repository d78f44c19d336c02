/*
 * Checks how ExceptionTools sorts exceptions into known and unknown and picks the message shown to
 * the user. Licensing faults are judged by licence state, a set of mapped types by exact type, and
 * a KnownException keeps its own text. Web exceptions are judged by their status or by an HTTP
 * status code.
 */
using System;
using System.Net;
using System.ServiceModel;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.exceptions;
using LanveRel.InformationSourceManager.Resources.Localized;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.Licensing;
using RenneTia.Shared;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class ExceptionToolsTests
    {
        // Job: map server faults to user messages, licence faults by their state.
        [Fact]
        public void LicensingFault_MessageFollowsLicenceState()
        {
            var clock = new FaultException<LicensingFault>(new LicensingFault(OxygenLicensing.State.ClockViolation, "clock"));
            var expired = new FaultException<LicensingFault>(new LicensingFault(OxygenLicensing.State.Expired, "expired"));

            // A licensing fault counts as known; for a clock violation its message is the branded
            // clock-violation resource with the brand name filled in.
            Assert.True(ExceptionTools.IsKnownException(clock));
            Assert.Equal(string.Format(Licensing.FaultLicenseException_ClockViolationAbacusCatalogManagementFault_branded1, Brand.Brand_prism),
                ExceptionTools.GetMessage(clock));
            // An expired licence gets the general branded licence fault message instead.
            Assert.Equal(string.Format(Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded, Brand.Brand_prism),
                ExceptionTools.GetMessage(expired));
        }

        [Fact]
        public void MappedTypesKnown_OthersAndSubclassesUnknown()
        {
            // TimeoutException is a mapped type and gets its own message.
            Assert.Equal(ExceptionMessage.TimeoutException, ExceptionTools.GetMessage(new TimeoutException()));
            // the mapper matches exact types only
            Assert.True(ExceptionTools.IsUnknownException(new ProtocolException("p")));
            // An unmapped type falls back to the unknown-exception message, while a KnownException
            // returns the text it was made with.
            Assert.Equal(ExceptionMessage.UnknownException_message, ExceptionTools.GetMessage(new InvalidOperationException()));
            Assert.Equal("mine", ExceptionTools.GetMessage(new KnownException("mine")));
        }

        [Fact]
        public void WebExceptions_JudgedByStatus()
        {
            // For a WebException the status decides: a timeout is known and has its own message, a
            // server protocol violation is unknown.
            Assert.True(ExceptionTools.IsKnownException(new WebException("t", WebExceptionStatus.Timeout)));
            Assert.Equal(ExceptionMessage.Web_Timeout, ExceptionTools.GetMessage(new WebException("t", WebExceptionStatus.Timeout)));
            Assert.True(ExceptionTools.IsUnknownException(new WebException("p", WebExceptionStatus.ServerProtocolViolation)));
            // a protocol error without a response cannot be classified
            Assert.False(ExceptionTools.IsKnownWebException(new WebException("e", WebExceptionStatus.ProtocolError)));
            // The HttpStatusCode overload classifies a bare status code: a request timeout is
            // known, not found is not.
            Assert.True(ExceptionTools.IsKnownWebException(HttpStatusCode.RequestTimeout));
            Assert.False(ExceptionTools.IsKnownWebException(HttpStatusCode.NotFound));
        }
    }
}
