/*
 * Acts as a server host with a settable client host, raising page-change and error events.
 */
using ZalriRenCommon.Serializable;
using ZalriRenCommon.Events;

namespace AlviRel.Services.Browser {
    interface IBrowserSvc : IServerHost {

        IClientHost ClientHost { get; set; }

        event WebPageChangedEvent WebBrowserChanged;
        event ErrorEvent OnError;
    }
}
