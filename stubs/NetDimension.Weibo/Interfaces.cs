// Stands for the NetDimension.Weibo SDK's feed calls and entities, with the members
// WeiBoViewModel uses. The calls go to the microblog service through Client with the stored
// token; without a connection they throw, and the caller falls back to its cached page. The
// entities carry the service's JSON names, so the cached page is the service's own answer.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace NetDimension.Weibo.Interface.Entity
{
    using NetDimension.Weibo.Entities.status;

    public class SearchInterface
    {
        private readonly NetDimension.Weibo.Client client;

        public SearchInterface(NetDimension.Weibo.Client client) { this.client = client; }

        public Collection Topics(string q, int count, int page)
        {
            return client.GetStatuses("2/search/topics.json", "q", q, "count", count.ToString(), "page", page.ToString());
        }
    }

    public class StatusInterface
    {
        private readonly NetDimension.Weibo.Client client;

        public StatusInterface(NetDimension.Weibo.Client client) { this.client = client; }

        public Collection UserTimeline(string uid, string screenName, string sinceID, string maxID, int count, int page, bool baseApp, int feature, bool trimUser)
        {
            return client.GetStatuses("2/statuses/user_timeline.json", "uid", uid, "screen_name", screenName, "since_id", sinceID, "max_id", maxID,
                "count", count.ToString(), "page", page.ToString(), "base_app", baseApp ? "1" : "0", "feature", feature.ToString(), "trim_user", trimUser ? "1" : "0");
        }
    }
}

namespace NetDimension.Weibo.Entities.user
{
    public class Entity
    {
        [JsonProperty("screen_name")]
        public string ScreenName { get; set; }
        [JsonProperty("profile_image_url")]
        public string ProfileImageUrl { get; set; }
    }
}

namespace NetDimension.Weibo.Entities.status
{
    public class Entity
    {
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
        [JsonProperty("text")]
        public string Text { get; set; }
        [JsonProperty("thumbnail_pic")]
        public string ThumbnailPictureUrl { get; set; }
        [JsonProperty("user")]
        public NetDimension.Weibo.Entities.user.Entity User { get; set; }
        [JsonProperty("retweeted_status")]
        public Entity RetweetedStatus { get; set; }
    }

    /// <summary>One page of posts. ToString gives the JSON that JsonSerializer reads back.</summary>
    public class Collection
    {
        [JsonProperty("statuses")]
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
