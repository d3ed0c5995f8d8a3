// Stand-in for the VX video system behind the host and its SDK: a plain in-memory system, no network.
// It takes any non-empty user and password, or any non-empty token, and keeps data objects by id.
using System.Collections.Concurrent;

namespace Dranetia.Vx
{
    public class VxSystem
    {
        private static readonly ConcurrentDictionary<string, VxSystem> Systems = new ConcurrentDictionary<string, VxSystem>();
        private readonly ConcurrentDictionary<string, string> _dataObjects = new ConcurrentDictionary<string, string>();

        public static VxSystem Login(string host, int port, string username, string password)
        {
            return string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) ? null : Get(host, port);
        }

        public static VxSystem Login(string host, int port, string authToken)
        {
            return string.IsNullOrEmpty(authToken) ? null : Get(host, port);
        }

        private static VxSystem Get(string host, int port)
        {
            return Systems.GetOrAdd($"{host}:{port}", _ => new VxSystem());
        }

        public string GetDataObject(string id)
        {
            return _dataObjects.TryGetValue(id, out var json) ? json : null;
        }

        public void SetDataObject(string id, string json)
        {
            _dataObjects[id] = json;
        }
    }
}
