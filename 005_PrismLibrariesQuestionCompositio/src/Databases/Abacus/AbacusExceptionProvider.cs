/*
 * Turns exceptions from WCF service calls into the database exception types under Exceptions, with
 * one mapping for each of three phases: connecting, running a query and fetching results. The
 * static constructor creates one shared instance, which Instance exposes, and the explicit
 * IExceptionProvider members forward to the public methods. Connectivity and QueryExecution test
 * the exception against a fixed sequence of types and return on the first match, so the order of
 * the tests decides which wrapper wins when a type matches more than one. QueryFetching wraps
 * every failure as a query exception.
 */
using System;
using System.ServiceModel;
using RenneTia.Shared;
using Prism.Runtime.Base.Oxygen;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.Licensing;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    internal class AbacusExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// Set once by the static constructor, which runs before Instance is first read, so all
        /// callers share one provider without locking.
        /// </summary>
        private static AbacusExceptionProvider instance;

        static AbacusExceptionProvider()
        {
            instance = new AbacusExceptionProvider();
        }
        
        public static AbacusExceptionProvider Instance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// Maps a failure seen while opening a connection. It unwraps AggregateException and
        /// attaches fixed messages, which QueryExecution does not. For example, an
        /// AggregateException whose InnerException is an EndpointNotFoundException becomes a
        /// MissingServerException with the text Server not found. A null argument throws
        /// ArgumentNullException, and any type not matched falls through to a plain
        /// DatabaseException.
        /// </summary>
        public Exceptions.DatabaseException Connectivity(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // Only the first inner exception is examined and only one level is unwrapped, so an
            // aggregate nested inside another matches none of the tests and ends as the generic
            // DatabaseException.
            if (exception is AggregateException)
                exception = ((AggregateException)exception).InnerException;

            if (exception is EndpointNotFoundException)
            {
                return new Exceptions.MissingServerException("Server not found.", exception);
            }

            // AbacusDBfarmNotUpFault and EcubeStartTimeoutException both map to
            // CubeNotRunningException.
            if (exception is FaultException<AbacusDBfarmNotUpFault>)
            {
                return new Exceptions.CubeNotRunningException(exception);
            }

            if (exception is FaultException<AbacusDBNotFoundFault> || exception is FaultException<RenneTiaNotFoundFault>)
            {
                return new Exceptions.MissingDatabaseException(BrandStringFormatter.Convert("{0} not found.", Brand.Brand_rennetia), exception);
            }
            
            if (exception is FaultException<AbacusDBLockedForProcessingFault>)
            {
                return new Exceptions.LockedForProcessingException(exception);
            }

            // Tested before the general timeout check, so a cube start timeout is reported as a
            // cube that is not running, not as a network timeout.
            if (exception is EcubeStartTimeoutException)
            {
                return new Exceptions.CubeNotRunningException(exception);
            }

            // A client-side TimeoutException and a timeout fault reported by the service are both
            // presented as a network problem with the same message.
            if (exception is TimeoutException || exception is FaultException<AbacusDirectTimeoutCommandFault>)
            {
                return new Exceptions.NetworkException("Operation has timed out.", exception);
            }

            if (exception is FaultException<AbacusQueryServiceFault>)
            {
                return new Exceptions.DatabaseFaultException(exception.Message, exception);
            }

            // The text comes from the fault's license state through GetLicensingFaultMessage, not
            // from the exception's own message.
            if (exception is FaultException<LicensingFault>)
            {
                return new Exceptions.DatabaseFaultException(
                    GetLicensingFaultMessage(exception as FaultException<LicensingFault>), exception);
            }

            // In WCF, EndpointNotFoundException and every FaultException derive from
            // CommunicationException, so this broad test has to stay after the specific ones. If
            // it ran earlier, it would report all of them as Connection failed.
            if (exception is CommunicationException)
            {
                return new Exceptions.NetworkException("Connection failed.", exception);
            }


            return new Exceptions.DatabaseException(exception);
        }

        /// <summary>
        /// Starts from the invalid server license text branded with the Prism brand. It replaces
        /// that text only for the four license states in the switch. A null fault or any other
        /// state keeps the default. For example, RenneTiaNetLicenseServerDown yields the OxygenDown
        /// text.
        /// </summary>
        private string GetLicensingFaultMessage(FaultException<LicensingFault> licenseFault)
        {
            string message =
                BrandStringFormatter.Convert(Licensing.FaultException_InvalidServerLicense_branded,
                                             Brand.Brand_prism);

            if (licenseFault != null)
            {
                switch (licenseFault.Detail.LicenseState)
                {
                    case OxygenLicensing.State.RenneTiaNetInvalidLicense:
                        message =
                            BrandStringFormatter.Convert(Licensing.FaultException_InvalidServerLicense_branded,
                                                         Brand.Brand_prism);
                        break;
                    case OxygenLicensing.State.RenneTiaNetLicenseCheckedOutOfServer:
                        message =
                            BrandStringFormatter.Convert(
                                Licensing.FaultLicenseException_AbacusCatalogManagementFault_branded, Brand.Brand_prism);
                        break;
                    case OxygenLicensing.State.RenneTiaNetLicenseExpired:
                        message =
                            BrandStringFormatter.Convert(
                                Licensing.FaultLicenseException_ClockViolationAbacusCatalogManagementFault_branded1,
                                Brand.Brand_prism);
                        break;
                    case OxygenLicensing.State.RenneTiaNetLicenseServerDown:
                        message =
                            BrandStringFormatter.Convert(Licensing.FaultLicenseException_OxygenDown_branded,
                                                         Brand.Brand_prism);
                        break;
                }
            }

            return message;
        }

        /// <summary>
        /// Uses the same classification as Connectivity for the cases they share. It has no
        /// AggregateException unwrapping, no fixed messages, and no cube start timeout, query
        /// service or licensing cases. Whatever is left becomes a QueryException rather than a
        /// DatabaseException, so an AggregateException also ends up here.
        /// </summary>
        public Exceptions.DatabaseException QueryExecution(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }


            if (exception is EndpointNotFoundException)
            {
                return new Exceptions.MissingServerException(exception);
            }

            if (exception is FaultException<AbacusDBfarmNotUpFault>)
            {
                return new Exceptions.CubeNotRunningException(exception);
            }

            if (exception is FaultException<AbacusDBNotFoundFault> || exception is FaultException<RenneTiaNotFoundFault>)
            {
                return new Exceptions.MissingDatabaseException(exception);
            }

            if (exception is FaultException<AbacusDBLockedForProcessingFault>)
            {
                return new Exceptions.LockedForProcessingException(exception);
            }

            if (exception is TimeoutException || exception is FaultException<AbacusDirectTimeoutCommandFault>)
            {
                return new Exceptions.NetworkException(exception);
            }

            // Kept after the fault checks because the WCF FaultException types derive from
            // CommunicationException.
            if (exception is CommunicationException)
            {
                return new Exceptions.NetworkException(exception);
            }

            return new Exceptions.QueryException(exception);
        }

        /// <summary>
        /// Every non-null failure while reading results becomes a QueryException, with no
        /// classification.
        /// </summary>
        public Exceptions.DatabaseException QueryFetching(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new Exceptions.QueryException(exception);
        }

        /// <summary>
        /// The explicit interface members only forward, so callers that hold the interface get the
        /// same mapping as callers that hold the class.
        /// </summary>
        Exceptions.DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            return this.Connectivity(exception);
        }

        Exceptions.DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            return QueryExecution(exception);
        }

        Exceptions.DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            return QueryFetching(exception);
        }
    }
}
