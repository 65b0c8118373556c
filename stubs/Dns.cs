// Stand-in for the Bdev.Net.Dns library, which no registry serves: just the MX lookup that
// Emailing uses, handed to the DnsClient package. It asks the machine's own name servers, unless
// the environment variable DNS_SERVER names one as host:port.
using System;
using System.Linq;
using System.Net;
using DnsClient;

namespace Bdev.Net.Dns
{
    public class MXRecord
    {
        public string DomainName;
    }

    public class MXLookup
    {
        /// <summary>The mail exchangers of the domain of an address (or of a bare domain), in order
        /// of preference, without DNS's trailing dot.</summary>
        public static MXRecord[] LookupForDomain(string address)
        {
            string server = Environment.GetEnvironmentVariable("DNS_SERVER");
            LookupClient client = server == null ? new LookupClient()
                : new LookupClient(new IPEndPoint(IPAddress.Parse(server.Split(':')[0]), int.Parse(server.Split(':')[1])));
            return client.Query(address.Substring(address.IndexOf('@') + 1), QueryType.MX).Answers.MxRecords()
                .OrderBy(mx => mx.Preference)
                .Select(mx => new MXRecord { DomainName = mx.Exchange.Value.TrimEnd('.') }).ToArray();
        }
    }
}
