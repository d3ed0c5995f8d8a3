/*
 * Data shapes for the client settings response: a version string and a ClientSettings block. Its
 * language starts as "en" and keeps its previous value when assigned a value that IsValid rejects.
 */
using System;
using ZalriRenCommon.Extensions;

namespace AlviRel.Services.BCApi.Types
{
    class BCSettings
    {
        public string Version { get; set; }
        public ClientSettings Settings { get; set; }
    }

    class ClientSettings
    {
        private string _language = null;

        public ClientSettings()
        {
            this.language = "en";
        }

        public string language
        {
            get { return _language; }
            set
            {
                if (value.IsValid())
                {
                    _language = value;
                }
            }
        }
    }
}
