// Stand-in for UpCore.Util.Log and UpCore.Cache.Factory of the UpCore framework, which is not served:
// the logger factory on log4net, and one in-memory cache shared by all requests.
using System;
using System.Runtime.Caching;
using log4net;

namespace UpCore.Util.Log
{
    public class Log
    {
        private readonly ILog logger;

        public Log(ILog logger)
        {
            this.logger = logger;
        }
    }

    public static class LogFactory
    {
        public static Log GetLogger(string name)
        {
            return new Log(LogManager.GetLogger(name));
        }
    }
}

namespace UpCore.Cache.Factory
{
    public static class CacheFactory
    {
        private static readonly RuntimeCache cache = new RuntimeCache();

        public static RuntimeCache Cache()
        {
            return cache;
        }
    }

    public class RuntimeCache
    {
        public void WriteCache<T>(T value, string cacheKey, DateTime expireTime) where T : class
        {
            MemoryCache.Default.Set(cacheKey, value, new DateTimeOffset(expireTime));
        }

        public T GetCache<T>(string cacheKey) where T : class
        {
            return MemoryCache.Default.Get(cacheKey) as T;
        }

        public void RemoveCache(string cacheKey)
        {
            MemoryCache.Default.Remove(cacheKey);
        }
    }
}
