using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyveDex.Tests
{
    /// <summary>A browser's view of the running site: one cookie jar, so one signed-in session.</summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("CYVEDEX_URL") ?? "http://127.0.0.1:8080";
        readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
        }

        public HttpStatusCode Status { get; private set; }
        public byte[] Bytes { get; private set; }
        public string ContentType { get; private set; }

        HttpResponseMessage Send(HttpRequestMessage request, bool ok)
        {
            var response = client.SendAsync(request).Result;
            Status = response.StatusCode;
            Bytes = response.Content.ReadAsByteArrayAsync().Result;
            ContentType = response.Content.Headers.ContentType?.ToString();
            if (ok && !response.IsSuccessStatusCode)
                throw new Exception(request.Method + " " + request.RequestUri + " answered " + (int)Status + ": " + Text(Bytes).Substring(0, Math.Min(3000, Bytes.Length)));
            return response;
        }

        static string Text(byte[] bytes) { return System.Text.Encoding.UTF8.GetString(bytes); }

        /// <summary>GET; fails the test unless the page answers 200.</summary>
        public string Get(string path) { Send(new HttpRequestMessage(HttpMethod.Get, path), true); return Text(Bytes); }

        /// <summary>GET that may answer an error.</summary>
        public string TryGet(string path) { Send(new HttpRequestMessage(HttpMethod.Get, path), false); return Text(Bytes); }

        /// <summary>POST of a form: name, value, name, value …; a repeated name posts several values.</summary>
        public string Post(string path, params object[] form)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < form.Length; i += 2) pairs.Add(new KeyValuePair<string, string>((string)form[i], Convert.ToString(form[i + 1])));
            Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(pairs) }, true);
            return Text(Bytes);
        }

        /// <summary>POST of a multipart form; a byte[] value is sent as a file, a (file name, byte[]) value as a file of that name.</summary>
        public string PostFiles(string path, params object[] form)
        {
            var content = new MultipartFormDataContent();
            for (int i = 0; i < form.Length; i += 2)
            {
                if (form[i + 1] is byte[] file) content.Add(new ByteArrayContent(file), (string)form[i], (string)form[i] + ".png");
                else if (form[i + 1] is ValueTuple<string, byte[]> named) content.Add(new ByteArrayContent(named.Item2), (string)form[i], named.Item1);
                else content.Add(new StringContent(Convert.ToString(form[i + 1])), (string)form[i]);
            }
            Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = content }, true);
            return Text(Bytes);
        }

        /// <summary>Where an answer of the form &lt;script&gt;alert(..);window.location.href='..'&lt;/script&gt; sends the browser.</summary>
        public static string Target(string answer)
        {
            var m = Regex.Match(answer, @"location\.href\s*=\s*'([^']*)'");
            return m.Success ? m.Groups[1].Value : null;
        }

        public static readonly Dictionary<string, string[]> Staff = new Dictionary<string, string[]>
        {
            { "Admin", new[] { "admin@cyvedex.local", "admin123" } },
            { "Finance Manager", new[] { "finance@cyvedex.local", "finance123" } },
            { "Inventory Manager", new[] { "inventory@cyvedex.local", "inventory123" } },
            { "CRM Manager", new[] { "crm@cyvedex.local", "crm123" } },
            { "Admin Head", new[] { "head@cyvedex.local", "head123" } },
            { "Delivery", new[] { "delivery@cyvedex.local", "delivery123" } },
        };

        /// <summary>Signs in at /Home/AdminLogin with a seeded staff account and returns the answer.</summary>
        public string StaffSignIn(string role)
        {
            return Post("/Home/AdminLogin", "UserId", Staff[role][0], "Password", Staff[role][1], "user", role);
        }

        public static Site As(string role) { var s = new Site(); s.StaffSignIn(role); return s; }

        public string DistributorSignIn() { return Post("/Home/Distributor_Login", "UserId", "distributor@cyvedex.local", "Password", "distributor123"); }

        /// <summary>Signs up a new customer with a unique e-mail through the sign-up form, signs in and returns the e-mail.</summary>
        public string NewCustomer()
        {
            string email = "c" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@mail.test";
            Post("/Home/LoginAndSignUp", "Name", "Asha", "mName", "Kumari", "lName", "Rao", "Email", email, "Password", "pw1",
                "PhoneNo", "9876543210", "HouseNo", "12", "Locality", "MG Road", "City", "Pune", "District", "Pune", "PinCode", "411001", "Pincode", "411001");
            Post("/Home/UserLogin", "Email", email, "Password", "pw1");
            Uid = Convert.ToInt32(Db.Scalar("SELECT UID FROM Tbl_Registration WHERE Email = @p0", email));
            return email;
        }

        /// <summary>The UID of the customer that NewCustomer signed up.</summary>
        public int Uid { get; private set; }

        /// <summary>A new customer signed in on a site of its own.</summary>
        public static Site Customer() { var s = new Site(); s.NewCustomer(); return s; }

        /// <summary>The signed-in customer puts the products in the cart (product, quantity, …) and checks out cash on delivery; returns the OrderNo.</summary>
        public int Order(params int[] lines)
        {
            for (int i = 0; i < lines.Length; i += 2) Post("/Home/Cart", "ProductFk", lines[i], "Quantity", lines[i + 1], "submitBtn", "Add to cart");
            Post("/Home/OrderSummary", "Addrs", "Others", "HouseNo", "12", "Locality", "MG Road", "City", "Pune", "District", "Pune", "Pincode", "411001");
            Post("/Home/UserPayment", "paymentType", "Cash on Delivery");
            return Convert.ToInt32(Db.Scalar("SELECT MAX(OrderNo) FROM Tbl_Order WHERE UserFk = @p0", Uid));
        }

        /// <summary>The anti-forgery field of the signed-in customer's page of the order, which its rating, review and return forms post.</summary>
        public string Token(int orderNo)
        {
            return Regex.Match(Get("/Home/Orders?OrderNo=" + orderNo), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
        }

        /// <summary>The signed-in customer places a bulk order of the products (product, quantity, …); returns its BulkPk.</summary>
        public int BulkOrder(params int[] lines)
        {
            for (int i = 0; i < lines.Length; i += 2) Post("/Home/SaveBulkOrder", "prodFk", lines[i], "orderQntt", lines[i + 1]);
            Get("/Home/FinalBulkRecord");
            return Convert.ToInt32(Db.Scalar("SELECT MAX(BulkPk) FROM Tbl_BulkInvoiceMaster WHERE UserPk = @p0", Uid));
        }

        public static readonly int DeliveryMan = Convert.ToInt32(Db.Scalar("SELECT DeliveryManPk FROM Tbl_DeliveryManMaster WHERE delEmail = 'delivery@cyvedex.local'"));

        /// <summary>The CRM manager assigns the seeded delivery man: name Order with an OrderNo (a bulk invoice's is below 1000), or comPk with a complaint.</summary>
        public static string Assign(string name, int id)
        {
            return As("CRM Manager").Post("/Admin_CRM/AddDeliveryMan", name, id, "delPk", DeliveryMan, "delDate", DateTime.Now.ToString("yyyy-MM-dd"));
        }

        /// <summary>The delivery man signs in and presses Delivered on a row of his dashboard: name Order, bulk or comPk.</summary>
        public static string Delivered(string name, int id) { return As("Delivery").Post("/DeliveryMaster/Delivered", name, id); }

        /// <summary>An order goes out the site's way: completed from inventory, assigned by the CRM manager, delivered.</summary>
        public static void Deliver(int orderNo)
        {
            As("Inventory Manager").Post("/Inventory/CompleteOrderFromInventory", "orderNo", orderNo);
            Assign("Order", orderNo);
            Delivered("Order", orderNo);
        }

        /// <summary>A bulk invoice of a customer or a distributor goes out the site's way: sent from inventory, assigned, delivered.</summary>
        public static void DeliverBulk(int bulk)
        {
            Func<string, object> column = c => Db.Scalar("SELECT " + c + " FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk);
            As("Inventory Manager").Post("/Inventory/CompleteBulkProductFromInventory", "bulk", bulk, "user", column("UserPk"), "DistFk", column("DistFk"));
            Assign("Order", Convert.ToInt32(column("OrderNo")));
            Delivered("bulk", bulk);
        }
    }

    /// <summary>Direct access to the site's database file, to put in what a test needs and read what a job wrote.</summary>
    public static class Db
    {
        public static readonly string File = FindFile();

        static string FindFile()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !System.IO.File.Exists(Path.Combine(dir.FullName, "src", "CyveDex.csproj"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src", "App_Data", "CyveDex.db");
        }

        static SQLiteCommand Command(SQLiteConnection connection, string sql, object[] args)
        {
            var command = new SQLiteCommand(sql, connection);
            for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        static SQLiteConnection Open()
        {
            var connection = new SQLiteConnection("Data Source=" + File + ";Default Timeout=30");
            connection.Open();
            return connection;
        }

        /// <summary>Runs an INSERT (values as @p0, @p1 …) and returns the new row's id.</summary>
        public static int Insert(string sql, params object[] args)
        {
            using (var connection = Open())
            {
                Command(connection, sql, args).ExecuteNonQuery();
                return Convert.ToInt32(new SQLiteCommand("SELECT last_insert_rowid()", connection).ExecuteScalar());
            }
        }

        public static void Execute(string sql, params object[] args)
        {
            using (var connection = Open()) Command(connection, sql, args).ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var connection = Open()) return Command(connection, sql, args).ExecuteScalar();
        }

        /// <summary>A new active product with its stock row; returns its ProductPk.</summary>
        public static int Product(string name, double price = 100, int quantity = 50, bool hot = false, int? category = null)
        {
            int pk = Insert("INSERT INTO Tbl_Product (ProductName, Price, Quantity, Discount, CateFk, IsActive, IsHotProduct, IsTopProduct, IsBestDealProduct, CreatedDate) VALUES (@p0, @p1, @p2, 0, @p3, 1, @p4, 0, 0, @p5)",
                name, price, quantity, category, hot, DateTime.Now);
            Insert("INSERT INTO Tbl_AvailableProdQntt (productFk, availQntt, minQntt, orderBy, orderMasterFk, IsActive, cdate) VALUES (@p0, @p1, 10, 'Admin', 1, 1, @p2)", pk, quantity, DateTime.Now);
            return pk;
        }

        public static string Unique(string prefix) { return prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 6); }
    }
}
