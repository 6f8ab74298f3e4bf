// The proxy of the CheckValidPlayer licence web service, as a service reference generates it:
// only the members the page calls.
namespace SyvaLio.ServiceReference1
{
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// The contract namespace, configuration name and action name the SOAP service and the client's
    /// endpoint settings; ReplyAction "*" lets any reply action through.
    /// </summary>
    [ServiceContract(Namespace = "http://tempuri.org/", ConfigurationName = "ServiceReference1.CheckValidPlayerSoap")]
    public interface CheckValidPlayerSoap
    {
        /// <summary>
        /// AsyncPattern makes this Begin method and EndCheckValid one operation, started here and
        /// finished in EndCheckValid.
        /// </summary>
        [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/CheckValid", ReplyAction = "*")]
        IAsyncResult BeginCheckValid(string path, string comcode, AsyncCallback callback, object asyncState);

        /// <summary>
        /// Returns the service's integer answer, and throws here when the call faulted or the
        /// transport failed.
        /// </summary>
        int EndCheckValid(IAsyncResult result);
    }

    public class CheckValidCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Holds EndCheckValid's answer boxed at index 0, as CheckValidAsync packs it.
        /// </summary>
        private readonly object[] results;

        public CheckValidCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public int Result
        {
            get
            {
                // Throws the call's error, or throws if it was cancelled, so a failed call never
                // yields a number.
                RaiseExceptionIfNecessary();
                return (int)results[0];
            }
        }
    }

    public class CheckValidPlayerSoapClient : ClientBase<CheckValidPlayerSoap>
    {
        /// <summary>
        /// Binding and address come from code, so the endpoint is not read from a configuration
        /// file.
        /// </summary>
        public CheckValidPlayerSoapClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public event EventHandler<CheckValidCompletedEventArgs> CheckValidCompleted;

        public void CheckValidAsync(string path, string comcode)
        {
            // InvokeAsync calls Begin with the packed arguments and packs End's answer into an
            // array. It then runs the last delegate on the synchronization context of the caller,
            // and that delegate raises CheckValidCompleted.
            InvokeAsync(
                (inValues, callback, state) => Channel.BeginCheckValid((string)inValues[0], (string)inValues[1], callback, state),
                new object[] { path, comcode },
                result => new object[] { Channel.EndCheckValid(result) },
                state =>
                {
                    var e = (InvokeAsyncCompletedEventArgs)state;
                    CheckValidCompleted?.Invoke(this, new CheckValidCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
                },
                null);
        }
    }
}
