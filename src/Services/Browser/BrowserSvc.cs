/*
 * Remoting object shared with the out-of-process browser. Through its two events it passes page
 * changes and errors on to subscribers, and it exposes a settable ClientHost for calls back into
 * the browser. It registers itself as sponsor of its own lease, so the lease is renewed whenever
 * it would expire.
 */
using System;
using System.Runtime.Remoting.Lifetime;
using ZalriRenCommon.Events;
using ZalriRenCommon.Serializable;

namespace AlviRel.Services.Browser
{
    class BrowserSvc : MarshalByRefObject, IBrowserSvc, IServerHost, ISponsor
    {
        public event ErrorEvent OnError;
        public event WebPageChangedEvent WebBrowserChanged;
        public IClientHost ClientHost { get; set; }

        public void PublishWebPageChanged(string newWebPageUrl)
        {
            WebBrowserChanged?.Invoke(newWebPageUrl);
        }

        public void PublishError(string failedUrl, string errorCode, string errorText)
        {
            OnError?.Invoke(failedUrl, errorCode, errorText);
        }

        public override object InitializeLifetimeService()
        {
            var lease = (ILease)base.InitializeLifetimeService();

            // Each incoming call extends the lease to at least two minutes; when the lease runs
            // out, the runtime asks this sponsor, and Renewal grants five more minutes every time.
            lease.RenewOnCallTime = TimeSpan.FromMinutes(2);
            lease.SponsorshipTimeout = TimeSpan.FromMinutes(2);
            lease.Register(this);

            return lease;
        }

        public TimeSpan Renewal(ILease lease)
        {
            return TimeSpan.FromMinutes(5);
        }
    }
}
