// Stands for the NetDimension.Weibo SDK's feed calls and entities, with the members
// WeiBoViewModel uses. The service is not there: the calls throw, as a lost connection would,
// and the caller falls back to its cached page.
using System;
using System.Collections.Generic;

namespace NetDimension.Weibo.Interface.Entity
{
    using NetDimension.Weibo.Entities.status;

    public class SearchInterface
    {
        public SearchInterface(NetDimension.Weibo.Client client) { }

        public Collection Topics(string q, int count, int page)
        {
            throw new NotSupportedException("No microblog service in this stand-in.");
        }
    }

    public class StatusInterface
    {
        public StatusInterface(NetDimension.Weibo.Client client) { }

        public Collection UserTimeline(string uid, string screenName, string sinceID, string maxID, int count, int page, bool baseApp, int feature, bool trimUser)
        {
            throw new NotSupportedException("No microblog service in this stand-in.");
        }
    }
}

namespace NetDimension.Weibo.Entities.user
{
    public class Entity
    {
        public string ScreenName { get; set; }
        public string ProfileImageUrl { get; set; }
    }
}

namespace NetDimension.Weibo.Entities.status
{
    public class Entity
    {
        public string CreatedAt { get; set; }
        public string Text { get; set; }
        public string ThumbnailPictureUrl { get; set; }
        public NetDimension.Weibo.Entities.user.Entity User { get; set; }
        public Entity RetweetedStatus { get; set; }
    }

    /// <summary>One page of posts. ToString gives the JSON that JsonSerializer reads back.</summary>
    public class Collection
    {
        public IEnumerable<Entity> Statuses { get; set; }

        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}

namespace NetDimension.Json
{
    /// <summary>Stands for the SDK's bundled JSON reader; hands on to Newtonsoft.Json.</summary>
    public class JsonSerializer
    {
        public object Deserialize(System.IO.TextReader reader, Type objectType)
        {
            return Newtonsoft.Json.JsonSerializer.CreateDefault().Deserialize(reader, objectType);
        }
    }
}
