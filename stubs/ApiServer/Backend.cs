// Stand-in for the backend's DataRequest methods: accounts (and their changes), SMS codes, tokens, VIP and orders (unpaid
// until a test says otherwise; a paid VIP order extends the buyer's VIP), comments (list, write, reply, praise, delete),
// programme comments, each user's textbook shelf and test logs; every other Method is answered from data/methods/<Method>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class Backend
    {
        private readonly object gate = new object();
        private readonly List<User> users;
        private readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        private readonly List<JObject> comments = new List<JObject>();
        private readonly List<JObject> programComments = new List<JObject>();
        private readonly HashSet<(int comment, int uid)> programPraises = new HashSet<(int comment, int uid)>();
        private readonly Dictionary<int, List<JObject>> shelves = new Dictionary<int, List<JObject>>();
        private readonly List<JObject> testLogs = new List<JObject>();
        private int replyCount;
        private readonly Random random = new Random();

        public Backend(string dataDir)
        {
            DataDir = dataDir;
            users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(Path.Combine(dataDir, "users.json")));
        }

        public string DataDir { get; }

        public string BaseUrl { get; set; }

        public string SmsCode(string mobile) { lock (gate) return smsCodes.GetValueOrDefault(mobile); }

        // A paid VIP order extends the buyer's VIP end by the months of its price (one month where the price is not known).
        public void SetOrderPaid(string orderId)
        {
            lock (gate)
            {
                var order = orders[orderId];
                order.Status = 1;
                var buyer = users.FirstOrDefault(u => u.Uid == order.Uid);
                if (order.IsVip && buyer != null)
                {
                    var price = (Seed("customer_getvippricelist")?["Data"]?["price_list"] as JArray)?.FirstOrDefault(p => (int)p["id"] == order.PriceId);
                    var from = DateTimeOffset.FromUnixTimeSeconds(Math.Max(buyer.VipEnd, DateTimeOffset.Now.ToUnixTimeSeconds()));
                    buyer.VipEnd = from.AddMonths((int?)price?["months"] ?? 1).ToUnixTimeSeconds();
                }
            }
        }

        public void ExpireToken(int uid) { lock (gate) users.First(u => u.Uid == uid).Token = null; }

        public string UserToken(int uid) { lock (gate) return users.First(u => u.Uid == uid).Token; }

        public string WithHost(string text) => text.Replace("{HOST}", BaseUrl);

        public JObject Handle(JObject req)
        {
            lock (gate)
            {
                var method = (string)req["Method"];
                var para = req["Params"] is JValue v && v.Type == JTokenType.String ? JObject.Parse(Crypto.Decrypt((string)v)) : (JObject)req["Params"] ?? new JObject();
                var resp = new JObject { ["Code"] = "200", ["Msg"] = "", ["IsDecode"] = 0, ["Key"] = "", ["Token"] = "", ["Data"] = null };
                switch (method)
                {
                    case "login":
                        return Login(resp, para);
                    case "customer_sendmsg":
                        return SendSms(resp, para);
                    case "customer_fastregister":
                        return Register(resp, para);
                    case "customer_forgetpassword":
                        var reset = users.FirstOrDefault(u => u.Mobile == (string)para["mobile"]);
                        if (reset == null || !UseSmsCode(reset.Mobile, (string)para["mobilecode"]))
                            return Fail(resp, "50011", "验证码错误");
                        reset.Password = (string)para["password"];
                        resp["Msg"] = "密码重置成功";
                        return resp;
                }
                var user = users.FirstOrDefault(u => u.Uid == (int?)req["UID"]);
                if (user?.Token != null && user.Token != (string)req["Token"])
                    return Fail(resp, "50003", "登录已失效，请重新登录");
                // A session that expired (or was opened before this server started) is renewed with the answer.
                if (user != null && user.Token == null)
                {
                    NewSession(user);
                    resp["Code"] = "50004";
                    resp["Key"] = Crypto.Encrypt(user.Key);
                    resp["Token"] = Crypto.Encrypt(user.Token);
                }
                switch (method)
                {
                    case "customer_logout":
                        if (user != null) user.Token = "";
                        return resp;
                    case "customer_isvip":
                        var vip = user != null && user.VipEnd > DateTimeOffset.Now.ToUnixTimeSeconds();
                        resp["Data"] = new JObject { ["is_vip"] = vip ? 1 : 0, ["end_time"] = vip ? user.VipEnd : 0 };
                        return resp;
                    case "customer_getorderstatus":
                        resp["Data"] = new JObject { ["order_id"] = para["order_id"], ["status"] = orders.GetValueOrDefault((string)para["order_id"] ?? "")?.Status ?? 0 };
                        return resp;
                    case "customer_getalipayorderinfo":
                        // A VIP order is sent with no product (from_id 0) and its price as privilege_id.
                        var orderId = NewOrder(user?.Uid ?? 0, (int?)para["from_id"] == 0, (int?)para["privilege_id"] ?? 0);
                        resp["Data"] = new JObject { ["order_id"] = orderId, ["request_string"] = $"{BaseUrl}orders/alipay/{orderId}" };
                        return resp;
                    case "customer_getststoken":
                        if (user == null)
                            return Fail(resp, "50003", "请先登录");
                        resp["Data"] = new JObject { ["StatusCode"] = 200, ["AccessKeyId"] = "STS." + NewSecret(), ["AccessKeySecret"] = NewSecret(), ["SecurityToken"] = NewSecret(), ["Expiration"] = DateTime.UtcNow.AddHours(1).ToString("o") };
                        return resp;
                    case "customer_getuserstudylevel":
                        var levels = (JArray)Seed("study_levels")["Data"];
                        var level = levels.FirstOrDefault(l => (int)l["level"] == (user?.Level ?? -1));
                        resp["Data"] = new JObject { ["user_level"] = level ?? new JObject { ["level"] = -1, ["name"] = "" }, ["level_list"] = (int?)para["list_flag"] == 1 ? levels : null };
                        return resp;
                    case "customer_setuserstudylevel":
                        if (user != null) user.Level = (int)para["level"];
                        return resp;
                    case "customer_isbindmobile":
                        resp["Data"] = new JObject { ["status"] = string.IsNullOrEmpty(user?.Mobile) ? 0 : 1 };
                        return resp;
                    case "customer_setprofile":
                        if (user == null)
                            return Fail(resp, "50003", "请先登录");
                        user.UserName = (string)para["newsusername"];
                        resp["Msg"] = "修改成功";
                        return resp;
                    case "updatepassword":
                        if (user == null || user.Password != Plain(para["password"]))
                            return Fail(resp, "40001", "原密码错误");
                        user.Password = Plain(para["newpassword"]);
                        resp["Msg"] = "修改成功";
                        return resp;
                    case "customer_userbind":
                    case "customer_reuserbind":
                        var mobile = (string)para["mobile"];
                        if (user == null || user.Password != Plain(para["password"]))
                            return Fail(resp, "40001", "密码错误");
                        if (users.Any(u => u.Mobile == mobile) || !UseSmsCode(mobile, (string)para["mobilecode"]))
                            return Fail(resp, "50011", "验证码错误或手机号已被绑定");
                        user.Mobile = mobile;
                        resp["Msg"] = "绑定成功";
                        return resp;
                    case "comment_addcommentoss":
                        return AddComment(resp, para, user);
                    case "comment_commentpraise":
                    case "comment_deletecomment":
                    case "comment_replyhost":
                    case "comment_reply":
                        return CommentAction(resp, method, para, user);
                    case "comment_commentlist":
                        return Page(resp, para, comments.Where(c => (string)c["from_id"] == (string)para["from_id"] && (int)c["type_flag"] == (int)para["type_flag"] && c["delete_flag"] == null).Reverse());
                    case "v9_news_categorycomment":
                        return AddProgramComment(resp, para, user);
                    case "v9_news_categorycommentlist":
                        return Page(resp, para, programComments.Where(c => (int)c["catid"] == (int)para["catid"]).Reverse()
                            .Select(c => new JObject(c) { ["ispraise"] = programPraises.Contains(((int)c["id"], user?.Uid ?? 0)) ? 1 : 0 }));
                    case "v9_news_commentpraise":
                        var praised = programComments.FirstOrDefault(c => (int)c["id"] == (int?)para["id"]);
                        if (user == null || praised == null)
                            return Fail(resp, "40004", "没有找到评论");
                        if (!programPraises.Add(((int)praised["id"], user.Uid)))
                            return Fail(resp, "40005", "已经点过赞了");
                        praised["praisecount"] = (int)praised["praisecount"] + 1;
                        resp["Msg"] = "点赞成功";
                        return resp;
                    case "text_read_syncourselistreturn":
                        return SyncShelf(resp, para, user);
                    case "text_read_setsyntestlog":
                        return AddTestLogs(resp, para, user);
                }
                var file = Seed(method);
                if (file == null)
                    return Fail(resp, "40004", "没有找到数据");
                resp.Merge(file);
                if ((int)resp["IsDecode"] == 1)
                    resp["Data"] = Crypto.Encrypt(resp["Data"].ToString(Formatting.None), user?.Key);
                return resp;
            }
        }

        // path: orders/wechat[vip]<desktop|uwp>/<price or product id>/<uid>/<type>; pay_url is the order's QR image.
        public JObject CreateWeixinOrder(string path)
        {
            lock (gate)
            {
                var parts = path.Split('/');
                var orderId = NewOrder(int.Parse(parts[3]), parts[1].StartsWith("wechatvip"), int.Parse(parts[2]));
                return new JObject { ["Code"] = "200", ["Msg"] = "", ["Data"] = new JObject { ["order_id"] = orderId, ["pay_url"] = $"{BaseUrl}orders/qr/{orderId}.png" } };
            }
        }

        // The objects the OSS stand-in stored, under VALDATOR_OSS_DIR/<bucket>/<key>; null when none holds the key.
        public static string OssFile(string key)
        {
            var oss = Environment.GetEnvironmentVariable("VALDATOR_OSS_DIR");
            return Directory.Exists(oss) ? Directory.GetDirectories(oss).Select(d => Path.Combine(d, key)).FirstOrDefault(File.Exists) : null;
        }

        private JObject Login(JObject resp, JObject para)
        {
            var mobile = Plain(para["mobile"]);
            User user;
            if (!string.IsNullOrEmpty(mobile))
            {
                user = users.FirstOrDefault(u => u.Mobile == mobile);
                if (user == null || smsCodes.GetValueOrDefault(mobile) != Plain(para["code"]))
                    return Fail(resp, "50011", "验证码错误");
                smsCodes.Remove(mobile);
            }
            else
            {
                var name = Plain(para["username"]);
                user = users.FirstOrDefault(u => (u.UserName == name || u.Mobile == name) && u.Password == Plain(para["password"]));
                if (user == null)
                    return Fail(resp, "40001", "用户名或密码错误");
            }
            return LoggedIn(resp, user);
        }

        private JObject SendSms(JObject resp, JObject para)
        {
            var mobile = (string)para["mobile"];
            var flag = (string)para["flag"];
            smsCodes[mobile] = random.Next(100000, 1000000).ToString();
            if ((flag == "login" || flag == "forget") && users.All(u => u.Mobile != mobile))
                return Fail(resp, "50009", "该手机号尚未注册");
            resp["Msg"] = "发送成功";
            return resp;
        }

        private JObject Register(JObject resp, JObject para)
        {
            var mobile = (string)para["mobile"];
            if (string.IsNullOrEmpty(mobile) || smsCodes.GetValueOrDefault(mobile) != (string)para["mobilecode"])
                return Fail(resp, "50011", "验证码错误");
            if (users.Any(u => u.Mobile == mobile))
                return Fail(resp, "50010", "该手机号已注册");
            smsCodes.Remove(mobile);
            var user = new User { Uid = users.Max(u => u.Uid) + 1, UserName = mobile, Mobile = mobile, Password = (string)para["password"], Level = -1 };
            users.Add(user);
            return LoggedIn(resp, user);
        }

        private JObject LoggedIn(JObject resp, User user)
        {
            NewSession(user);
            // The avatar the personal centre uploaded, under its key for the user's id (000/01/23/45 for 12345).
            var id = $"{Math.Abs(user.Uid):d9}";
            var avatar = $"data/avatar/{id[..3]}/{id.Substring(3, 2)}/{id.Substring(5, 2)}/{id.Substring(7, 2)}_avatar_big.jpg";
            resp["Msg"] = "登录成功";
            resp["Token"] = Crypto.Encrypt(user.Token);
            resp["Data"] = new JObject
            {
                ["uid"] = user.Uid, ["username"] = user.UserName, ["mobile"] = user.Mobile, ["email"] = user.Email ?? "",
                ["ispassword"] = string.IsNullOrEmpty(user.Password) ? "0" : "1", ["icon"] = OssFile(avatar) == null ? "" : BaseUrl + avatar, ["key"] = Crypto.Encrypt(user.Key),
            };
            return resp;
        }

        private JObject AddComment(JObject resp, JObject para, User user)
        {
            if (user == null)
                return Fail(resp, "50003", "请先登录");
            var item = new JObject
            {
                ["comment_id"] = comments.Count + 1, ["uid"] = user.Uid, ["username"] = (string)para["username"] ?? user.UserName,
                ["message"] = para["message"], ["location"] = para["location"],
                ["attachments"] = new JArray(((para["attachments"] as JArray) ?? new JArray()).Select(a => new JObject { ["fileurl"] = a["path"], ["contentflag"] = a["contentflag"], ["sortnum"] = a["sortnum"] })),
                ["dateline"] = DateTimeOffset.Now.ToUnixTimeSeconds(), ["from_id"] = para["from_id"]?.ToString(), ["type_flag"] = para["type_flag"],
            };
            comments.Add(item);
            resp["Data"] = item;
            return resp;
        }

        // Praise, delete (own comments only) and replies (to the comment, or with upid to one of its replies).
        private JObject CommentAction(JObject resp, string method, JObject para, User user)
        {
            var c = comments.FirstOrDefault(p => (int)p["comment_id"] == (int?)para["comment_id"] && p["delete_flag"] == null);
            if (user == null || c == null || (method == "comment_deletecomment" && (int)c["uid"] != user.Uid))
                return Fail(resp, "40004", "没有找到评论");
            if (method == "comment_commentpraise")
            {
                c["ispraise"] = 1;
                c["praisecount"] = ((int?)c["praisecount"] ?? 0) + 1;
                resp["Data"] = new JObject { ["status"] = 1 };
            }
            else if (method == "comment_deletecomment")
                c["delete_flag"] = 1;
            else
            {
                var replies = (JArray)(c["reply"] ??= new JArray());
                var to = replies.FirstOrDefault(r => (int)r["replyid"] == (int?)para["upid"]);
                var reply = new JObject { ["replyid"] = ++replyCount, ["uid"] = user.Uid, ["username"] = para["username"], ["message"] = para["message"], ["touid"] = to?["uid"], ["tousername"] = to?["username"] };
                replies.Add(reply);
                c["replynum"] = replies.Count;
                resp["Data"] = reply;
            }
            return resp;
        }

        // A reply (typeflag 1) carries the comment it answers.
        private JObject AddProgramComment(JObject resp, JObject para, User user)
        {
            if (user == null)
                return Fail(resp, "50003", "请先登录");
            var to = programComments.FirstOrDefault(c => c["id"].ToString() == (string)para["replyid"]);
            var item = new JObject
            {
                ["id"] = programComments.Count + 1, ["catid"] = para["catid"], ["userid"] = user.Uid, ["username"] = (string)para["username"] ?? user.UserName,
                ["content"] = para["content"], ["typeflag"] = para["typeflag"]?.ToString(), ["replyid"] = to?["id"] ?? 0, ["reply"] = to?.DeepClone(),
                ["dateline"] = DateTimeOffset.Now.ToUnixTimeSeconds(), ["praisecount"] = 0,
            };
            programComments.Add(item);
            resp["Msg"] = "评论成功";
            resp["Data"] = item;
            return resp;
        }

        // The user's textbooks: the changes (action_flag 2 removes, otherwise adds or re-sorts) apply in order, then the
        // list is answered with each course as the catalogue has it.
        private JObject SyncShelf(JObject resp, JObject para, User user)
        {
            if (user == null)
                return Fail(resp, "50003", "请先登录");
            var shelf = shelves.TryGetValue(user.Uid, out var kept) ? kept : shelves[user.Uid] = new List<JObject>();
            foreach (JObject change in para["course_list"] as JArray ?? new JArray())
            {
                shelf.RemoveAll(c => (int)c["course_id"] == (int)change["course_id"]);
                if ((int?)change["action_flag"] != 2)
                    shelf.Add(change);
            }
            var catalogue = Seed("text_read_getcourselist")["Data"].SelectMany(g => g["course_list"]).ToList();
            resp["Data"] = new JArray(shelf.Select(c => catalogue.FirstOrDefault(k => (int)k["course_id"] == (int)c["course_id"]) is JObject course ? new JObject(course) { ["sort_id"] = c["sort_id"] } : null).Where(c => c != null));
            return resp;
        }

        // Each log is ranked against the earlier logs of the same unit: "info" is the share of them it beats.
        private JObject AddTestLogs(JObject resp, JObject para, User user)
        {
            var results = new JArray();
            foreach (JObject log in (JArray)para["log_list"])
            {
                var same = testLogs.Where(l => (string)l["top_unit_id"] == (string)log["top_unit_id"] && (string)l["book_id"] == (string)log["book_id"]).ToList();
                var beaten = same.Count == 0 ? 100 : same.Count(l => (int)l["point"] < (int)log["point"]) * 100 / same.Count;
                log["uid"] = user?.Uid ?? 0;
                testLogs.Add(log);
                results.Add(new JObject { ["sid"] = testLogs.Count.ToString(), ["info"] = beaten, ["username"] = user?.UserName });
            }
            resp["Data"] = results;
            return resp;
        }

        private static JObject Page(JObject resp, JObject para, IEnumerable<JObject> found)
        {
            var list = found.ToList();
            int index = (int?)para["PageIndex"] ?? 1, size = (int?)para["PageSize"] ?? 20;
            resp["PageIndex"] = index;
            resp["PageSize"] = size;
            resp["PageCount"] = (list.Count + size - 1) / size;
            resp["Data"] = new JArray(list.Skip((index - 1) * size).Take(size));
            return resp;
        }

        private JObject Seed(string name)
        {
            var path = Path.Combine(DataDir, "methods", name + ".json");
            return File.Exists(path) ? JObject.Parse(WithHost(File.ReadAllText(path))) : null;
        }

        // A texted code is good for one use.
        private bool UseSmsCode(string mobile, string code) => !string.IsNullOrEmpty(code) && smsCodes.GetValueOrDefault(mobile ?? "") == code && smsCodes.Remove(mobile);

        private static JObject Fail(JObject resp, string code, string msg)
        {
            resp["Code"] = code;
            resp["Msg"] = msg;
            resp["Data"] = null;
            return resp;
        }

        // Fields the client encrypts before sending; plain values pass through.
        private static string Plain(JToken value) => value == null ? null : Crypto.TryDecrypt((string)value) ?? (string)value;

        private void NewSession(User user)
        {
            user.Key = NewSecret().Substring(0, 16);
            user.Token = NewSecret();
        }

        private string NewOrder(int uid, bool isVip, int priceId)
        {
            var id = DateTime.Now.ToString("yyyyMMddHHmmss") + random.Next(1000, 10000);
            orders[id] = new Order { Uid = uid, IsVip = isVip, PriceId = priceId };
            return id;
        }

        private static string NewSecret() => Guid.NewGuid().ToString("N");

        private class Order
        {
            public int Uid { get; set; }
            public bool IsVip { get; set; }
            public int PriceId { get; set; }
            public int Status { get; set; }
        }

        private class User
        {
            [JsonProperty("uid")] public int Uid { get; set; }
            [JsonProperty("username")] public string UserName { get; set; }
            [JsonProperty("mobile")] public string Mobile { get; set; }
            [JsonProperty("password")] public string Password { get; set; }
            [JsonProperty("email")] public string Email { get; set; }
            [JsonProperty("level")] public int Level { get; set; } = -1;
            public long VipEnd { get; set; }
            public string Key { get; set; }
            public string Token { get; set; }
        }
    }
}
