/*
 * Tests the admin area through HTTP calls on a signed-in Site session, then checks the returned
 * pages and also reads the tables directly through Db. The helpers below put customers, orders and
 * contact messages straight into the tables, so each test builds its own data. Names made by
 * Db.Unique are the text that assertions look for in the pages. Most tests create, list, edit and
 * delete a record in that order, and they read each new key back by its unique name because later
 * URLs need it. Some tests use a fresh Site with no sign-in to check that those calls reach the
 * staff sign-in page and write nothing.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace CyveDex.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// Signed in as the Admin role. xUnit builds a new class instance for each test, so each
        /// test gets its own session.
        /// </summary>
        readonly Site admin = Site.As("Admin");
        /// <summary>
        /// Sent as upload content, either on its own or paired with a .txt file name. Tests use the
        /// pair to check which uploads are refused and that stored image paths still end in .png.
        /// </summary>
        static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10 };

        /// <summary>
        /// Convert.ToInt32 throws on DBNull, so the queries passed here must return a value. For
        /// example, SUM over no rows would throw.
        /// </summary>
        static int Int(string sql, params object[] args) { return Convert.ToInt32(Db.Scalar(sql, args)); }
        /// <summary>
        /// Order writes every row of one order number with the same status, so reading a single
        /// value is enough for the orders this file creates.
        /// </summary>
        static string Status(int orderNo) { return (string)Db.Scalar("SELECT OrderStatus FROM Tbl_Order WHERE OrderNo = @p0", orderNo); }
        /// <summary>
        /// Finds the label, skips any non-digits after it and parses the first run of digits. For
        /// example, "New orders&lt;/b&gt; 12" gives 12. If the label is missing, the group is empty
        /// and int.Parse throws.
        /// </summary>
        static int Figure(string page, string label) { return int.Parse(Regex.Match(page, label + @"\D*(\d+)").Groups[1].Value); }

        /// <summary>
        /// A fresh GUID in the email keeps repeated calls from clashing. The value Db.Insert
        /// returns is used as the user key in orders and referrals.
        /// </summary>
        static int Customer(string name = "Asha Rao")
        {
            return Db.Insert("INSERT INTO Tbl_Registration (Name, Email, PhoneNo, uniqId, City, IsActive, CreatedDate) VALUES (@p0, @p1, '9876543210', 'AR1', 'Pune', 1, @p2)",
                name, Guid.NewGuid().ToString("N") + "@mail.test", DateTime.Now);
        }

        /// <summary>A new order of the customer for a new product, lines given as price, quantity; returns its OrderNo.</summary>
        static int Order(int user, string status, string payment, params double[] lines)
        {
            // Takes the next free number, or 1000 when the table is empty (999 + 1). For example,
            // with a current maximum of 1042 the new order is 1043.
            int no = Int("SELECT IFNULL(MAX(OrderNo), 999) + 1 FROM Tbl_Order");
            // One new product is shared by every line, so the lines of one order differ only in
            // price and quantity.
            int product = Db.Product(Db.Unique("Stevia"));
            // Values are read in pairs of price and quantity, and the quantity is cast to int. For
            // example, passing 100, 1 writes one row at price 100 and quantity 1. An odd count of
            // values throws on the last index.
            for (int i = 0; i < lines.Length; i += 2)
                Db.Insert("INSERT INTO Tbl_Order (OrderNo, UserFk, ProductFk, OrderStatus, PaymentMethod, ProductPrice, OrderQuantity, OrderDate, IsSeen, Invoice) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, @p8)",
                    no, user, product, status, payment, lines[i], (int)lines[i + 1], DateTime.Now, "INV" + no);
            // Every row of the order has this number and the invoice "INV" followed by it, so
            // callers look the order up by number.
            return no;
        }

        /// <summary>
        /// The caller picks the creation date, so filter tests can place a message in a past month.
        /// The unique subject is returned so pages can be searched for it.
        /// </summary>
        static string Message(DateTime date)
        {
            string subject = Db.Unique("Subject");
            Db.Insert("INSERT INTO Tbl_ContactUs (Name, Email, Subject, Message, CreatedDate, IsActive) VALUES ('Ravi', 'ravi@mail.test', @p0, 'Hello', @p1, 1)", subject, date);
            return subject;
        }

        // J17
        [Fact]
        public void DashboardCountsNewOrdersShowsLowStockAndMarksOrdersSeen()
        {
            // A product with a quantity of only 3 is expected in the dashboard's low-stock
            // section.
            string low = Db.Unique("Low stevia");
            Db.Product(low, quantity: 3);
            // The count is read before ordering, so the check stays relative to orders that other
            // tests have already made.
            int before = Figure(admin.Get("/Admin/DashBoard"), "New orders"), a = Db.Product(Db.Unique("Stevia")), b = Db.Product(Db.Unique("Stevia"));
            var customer = Site.Customer();
            // One order with two products, plus the two single-product orders below, makes three
            // orders, so the count checks orders and not rows.
            int no = customer.Order(a, 1, b, 2);
            customer.Order(a, 1);
            customer.Order(b, 1);
            string page = admin.Get("/Admin/DashBoard");
            Assert.Equal(before + 3, Figure(page, "New orders"));
            Assert.Contains(low, page);
            Assert.Contains("action=\"/Admin/CloseRecentOrder\"", page);
            // The action answers with the JSON string "close". The check that follows shows that
            // both rows of the two-product order are then marked seen.
            Assert.Equal("\"close\"", admin.Post("/Admin/CloseRecentOrder"));
            Assert.Equal(2, Int("SELECT SUM(IsSeen) FROM Tbl_Order WHERE OrderNo = @p0", no));
            // Each management page must link to its list page.
            Assert.Contains("/Admin/PendingOrderList?orderStatus=Pending", admin.Get("/Admin/OrderManagment"));
            Assert.Contains("/Admin/Product_Manage", admin.Get("/Admin/Website"));
            Assert.Contains("/Admin/GetAllProduct", admin.Get("/Admin/Product_Manage"));
            Assert.Contains("/Admin/GetAllPromoCode", admin.Get("/Admin/Offer_Manage"));
            Assert.Contains("/Admin/GetAllBestDealBanner", admin.Get("/Admin/Banner_Manage"));
        }

        // J18
        [Fact]
        public void CategoryIsCreatedEditedAndDeleted()
        {
            string name = Db.Unique("Category");
            // After a successful create, Site.Target of the answer must point back to the category
            // page.
            Assert.Equal("/Admin/ProductCategory", Site.Target(admin.Post("/Admin/ProductCategory", "CategoryName", name, "Description", "Leaves", "btn", "submit")));
            // The key is read back by the unique name because the edit and delete URLs need it.
            int id = Int("SELECT CatePk FROM Tbl_ProductCategory WHERE CategoryName = @p0", name);
            Assert.Contains("/Admin/EditProductCategory?CategoryId=" + id, admin.Get("/Admin/ProductCategory"));
            Assert.Contains(name, admin.Get("/Admin/EditProductCategory?CategoryId=" + id));
            admin.Post("/Admin/EditProductCategory", "CatePk", id, "CategoryName", name + " edited", "Description", "Leaves");
            Assert.Contains(name + " edited", admin.Get("/Admin/ProductCategory"));
            // Deletion is a plain GET with the key. Afterwards the unique name must be gone from
            // the list.
            admin.Get("/Admin/DeleteCategory?CategoryId=" + id);
            Assert.DoesNotContain(name, admin.Get("/Admin/ProductCategory"));
        }

        // J19
        [Fact]
        public void ProductIsAddedWithImagesEditedAndDeleted()
        {
            // The category is inserted directly, so the product form's drop-down must list it
            // under its key.
            int cat = Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive, CreatedDate) VALUES (@p0, 1, @p1)", Db.Unique("Category"), DateTime.Now);
            string name = Db.Unique("Stevia");
            Assert.Contains("<option value=\"" + cat + "\">", admin.Get("/Admin/Product"));
            // Two images are sent on their own and one under a .txt name. The create must redirect
            // to the product list.
            Assert.Equal("/Admin/GetAllProduct", Site.Target(admin.PostFiles("/Admin/Product", "ProductName", name, "CateFk", cat, "Price", "120", "Quantity", "40",
                "Discount", "5", "Description", "Drops", "ProductImage", Png, "ProductImage1", Png, "ProductImage2", ("a.txt", Png))));
            int id = Int("SELECT ProductPk FROM Tbl_Product WHERE ProductName = @p0", name);
            // The posted quantity of 40 must also be written as the product's available quantity.
            Assert.Equal(40, Int("SELECT availQntt FROM Tbl_AvailableProdQntt WHERE productFk = @p0", id));
            Assert.Contains("/Admin/EditProduct?ProductId=" + id, admin.Get("/Admin/GetAllProduct"));
            string images = admin.Get("/Admin/GetAllMultipleProductImage?ProductId=" + id);
            // Stored image names are 32 lowercase hex digits plus .png. The .txt upload must not
            // appear among the product's images.
            Assert.Matches("/ProductImages/[0-9a-f]{32}\\.png", images);
            Assert.DoesNotContain(".txt", images);
            // This edit changes the price to 99, turns IsHotProduct on and sends its main image
            // under a .txt name.
            admin.PostFiles("/Admin/EditProduct", "ProductPk", id, "ProductName", name, "CateFk", cat, "Price", "99", "Quantity", "40", "Discount", "5", "Description", "Drops", "IsHotProduct", "on", "ProductImage", ("a.txt", Png));
            // The anchored match shows the main image path still ends in .png after that edit.
            Assert.Matches("^/ProductImages/[0-9a-f]{32}\\.png$", (string)Db.Scalar("SELECT ProductImage FROM Tbl_Product WHERE ProductPk = @p0", id));
            Assert.Contains("name=\"IsHotProduct\" checked", admin.Get("/Admin/EditProduct?ProductId=" + id));
            Assert.Equal(99.0, Convert.ToDouble(Db.Scalar("SELECT Price FROM Tbl_Product WHERE ProductPk = @p0", id)));
            admin.Get("/Admin/DeleteProduct?ProductId=" + id);
            Assert.DoesNotContain(name, admin.Get("/Admin/GetAllProduct"));
        }

        // J20
        [Fact]
        public void FeaturedProductsAreListedAndRemoved()
        {
            string name = Db.Unique("Featured");
            int id = Db.Product(name);
            // All three flags are set directly, so the same product appears in all three lists
            // below.
            Db.Execute("UPDATE Tbl_Product SET IsHotProduct = 1, IsTopProduct = 1, IsBestDealProduct = 1 WHERE ProductPk = @p0", id);
            // Each pair is a list page and its removal action. After each removal, the product
            // must be gone from that list only.
            foreach (var (list, remove) in new[] { ("TopProducts", "DeleteTopProduct"), ("HotProducts", "DeleteHotProduct"), ("BestDealsProduct", "DeleteBestDealsProductProduct") })
            {
                Assert.Contains("/Admin/" + remove + "?ProductId=" + id, admin.Get("/Admin/" + list));
                admin.Get("/Admin/" + remove + "?ProductId=" + id);
                Assert.DoesNotContain(name, admin.Get("/Admin/" + list));
            }
        }

        // J21
        [Fact]
        public void BannerIsAddedEditedAndDeleted()
        {
            string title = Db.Unique("Banner");
            // An add whose image has a .txt name is refused with "Not Added".
            Assert.Contains("Not Added", admin.PostFiles("/Admin/Banner", "Title", title, "BannerImage", ("a.txt", Png)));
            admin.PostFiles("/Admin/Banner", "Title", title, "Description", "Sale", "BannerImage", Png, "BannerActive", "on");
            int id = Int("SELECT BannerPk FROM Tbl_Banner WHERE Title = @p0", title);
            Assert.Contains("/Admin/EditBanner?BannerId=" + id, admin.Get("/Admin/GetAllBanner"));
            Assert.Contains(title, admin.Get("/Admin/EditBanner?BannerId=" + id));
            // This edit sends an image under a .txt name and leaves out BannerActive.
            admin.PostFiles("/Admin/EditBanner", "BannerPk", id, "Title", title + " edited", "Description", "Sale", "BannerImage", ("a.txt", Png));
            // The stored image path keeps its .png name.
            Assert.Matches("^/BannerImage/[0-9a-f]{32}\\.png$", (string)Db.Scalar("SELECT BannerImage FROM Tbl_Banner WHERE BannerPk = @p0", id));
            Assert.Contains(title + " edited", admin.Get("/Admin/GetAllBanner"));
            // BannerActive is 0 here, because the edit form left the field out.
            Assert.Equal(0, Int("SELECT BannerActive FROM Tbl_Banner WHERE BannerPk = @p0", id));
            admin.Get("/Admin/DeleteBanner?BannerId=" + id);
            Assert.DoesNotContain(title, admin.Get("/Admin/GetAllBanner"));
        }

        // J22
        [Fact]
        public void DiscountBannerIsAddedEditedAndDeleted()
        {
            string title = Db.Unique("Discount");
            Assert.Contains("Not Added", admin.PostFiles("/Admin/DiscountBanner", "Title", title, "BannerImage", ("a.txt", Png)));
            admin.PostFiles("/Admin/DiscountBanner", "Title", title, "Discount", "15", "Description", "Sale", "BannerImage", Png, "BannerActive", "on");
            int id = Int("SELECT DBannerPk FROM Tbl_DiscountBanner WHERE Title = @p0", title);
            Assert.Contains("/Admin/EditDiscountBanner?BannerId=" + id, admin.Get("/Admin/GetAllDiscountBanner"));
            Assert.Contains(title, admin.Get("/Admin/EditDiscountBanner?BannerId=" + id));
            // Posts the full edit form with the given file and returns the stored image path, so
            // two uploads can be compared.
            Func<object, string> edit = file => { admin.PostFiles("/Admin/EditDiscountBanner", "DBannerPk", id, "Title", title, "Discount", "25", "Description", "Sale", "BannerActive", "on", "BannerImage", file);
                return (string)Db.Scalar("SELECT BannerImage FROM Tbl_DiscountBanner WHERE DBannerPk = @p0", id); };
            string image = edit(Png);
            Assert.Matches("^/DiscountBanner/[0-9a-f]{32}\\.png$", image);
            // An edit whose file has a .txt name must leave the stored path from the previous
            // upload unchanged.
            Assert.Equal(image, edit(("a.txt", Png)));
            // The discount value from the edit must be saved.
            Assert.Equal(25, Int("SELECT Discount FROM Tbl_DiscountBanner WHERE DBannerPk = @p0", id));
            admin.Get("/Admin/DeleteDiscountBanner?BannerId=" + id);
            Assert.DoesNotContain(title, admin.Get("/Admin/GetAllDiscountBanner"));
        }

        // J23
        [Fact]
        public void BestDealBannerIsAddedEditedAndDeleted()
        {
            // Two unique titles are made: title for the active banner and off for one added
            // without ActiveBanner.
            string title = Db.Unique("Deal"), off = Db.Unique("Deal");
            admin.PostFiles("/Admin/BestDealBanner", "Title", title, "BannerImage", Png, "ActiveBanner", "on");
            int id = Int("SELECT BDBPk FROM Tbl_BestDealBanner WHERE Title = @p0", title);
            // This pattern uses \w{32} rather than hex digits, so it accepts any 32 word
            // characters before .png.
            Assert.Matches(@"^/BestDealBannerImage/\w{32}\.png$", (string)Db.Scalar("SELECT BannerImage FROM Tbl_BestDealBanner WHERE BDBPk = @p0", id));
            // A failed add, an inactive one, an edit of another banner or of none leave the active banner active.
            Assert.Contains("Not Added", admin.PostFiles("/Admin/BestDealBanner", "Title", title, "BannerImage", ("deal.txt", Png), "ActiveBanner", "on"));
            // Left out of ActiveBanner, so this add is inactive.
            admin.PostFiles("/Admin/BestDealBanner", "Title", off, "BannerImage", Png);
            admin.PostFiles("/Admin/EditBestDealBanner", "BDBPk", Int("SELECT BDBPk FROM Tbl_BestDealBanner WHERE Title = @p0", off), "Title", off, "BannerImage", ("deal.txt", Png));
            // A key of 0 matches no banner, so this edit has no row to change.
            admin.PostFiles("/Admin/EditBestDealBanner", "BDBPk", 0, "Title", title, "ActiveBanner", "on");
            Assert.Equal(1, Int("SELECT ActiveBanner FROM Tbl_BestDealBanner WHERE BDBPk = @p0", id));
            // No attempt above may store a .txt image path in any best-deal row.
            Assert.Equal(0, Int("SELECT COUNT(*) FROM Tbl_BestDealBanner WHERE BannerImage LIKE '%.txt'"));
            Assert.Contains("/Admin/EditBestDealBanner?BannerId=" + id, admin.Get("/Admin/GetAllBestDealBanner"));
            Assert.Contains(title, admin.Get("/Admin/EditBestDealBanner?BannerId=" + id));
            // This edit sends no image and no ActiveBanner field. Only the new title is checked
            // afterwards.
            admin.PostFiles("/Admin/EditBestDealBanner", "BDBPk", id, "Title", title + " edited");
            Assert.Contains(title + " edited", admin.Get("/Admin/GetAllBestDealBanner"));
            admin.Get("/Admin/DeleteBestDealBanner?BannerId=" + id);
            Assert.DoesNotContain(title, admin.Get("/Admin/GetAllBestDealBanner"));
        }

        // J24
        [Fact]
        public void PromoCodeIsAddedAndDeleted()
        {
            // Upper-case code of "P" plus 8 hex digits. It is posted in lower case and then looked
            // up in upper case, so the test checks that the stored name is upper-cased.
            string code = "P" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            Assert.Equal("/Admin/GetAllPromoCode", Site.Target(admin.Post("/Admin/PromoCode", "PromoName", code.ToLower(), "PromoPrice", "50", "PromoDescription", "Festival")));
            int id = Int("SELECT PromoPk FROM Tbl_PromoCode WHERE PromoName = @p0", code);
            Assert.Contains("/Admin/DeletePromoCode?PromoId=" + id, admin.Get("/Admin/GetAllPromoCode"));
            admin.Get("/Admin/DeletePromoCode?PromoId=" + id);
            Assert.DoesNotContain(code, admin.Get("/Admin/GetAllPromoCode"));
        }

        // J25
        [Fact]
        public void CustomersReferralsAndMessagesAreListed()
        {
            string name = Db.Unique("Customer");
            int user = Customer(name);
            // The customer list links each customer to bulk ordering by that customer's key.
            Assert.Contains("/Admin/BulkOrderByAdmin?UserId=" + user, admin.Get("/Admin/RegisterUserList"));
            string friend = Db.Unique("Friend");
            // Points to the customer by key, so the referrals page must show both the friend's
            // name and the referring customer's name.
            Db.Insert("INSERT INTO Tbl_Referral (Name, PhoneNo, UserFk, CreatedDate, IsActive) VALUES (@p0, '9999999999', @p1, @p2, 1)", friend, user, DateTime.Now);
            string referrals = admin.Get("/Admin/Referrals");
            Assert.Contains(friend, referrals);
            Assert.Contains(name, referrals);
            Assert.Contains(Message(DateTime.Now), admin.Get("/Admin/ContactUs"));
        }

        [Fact]
        public void SignedOutCategoryProductBannerAndMessageActionsSendToTheSignIn()
        {
            // The subject of a message created now must not appear on any signed-out answer.
            string u = Db.Unique("Anon"), subject = Message(DateTime.Now);
            // The Kept rows give the edit and delete actions real keys to aim at.
            int cat = Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive) VALUES ('Kept', 1)"), product = Db.Product("Kept"),
                banner = Db.Insert("INSERT INTO Tbl_Banner (Title, IsActive) VALUES ('Kept', 1)"), discount = Db.Insert("INSERT INTO Tbl_DiscountBanner (Title, IsActive) VALUES ('Kept', 1)");
            var site = new Site();
            // A null form means a GET. Any other form is sent with PostFiles, so DeleteCategory
            // with an empty array is a POST with no fields.
            foreach (var (path, form) in new[] { ("ContactUs", null), ("EditProductCategory?CategoryId=" + cat, null), ("DeleteCategory?CategoryId=" + cat, new object[0]),
                ("ProductCategory", new object[] { "CategoryName", u, "btn", "submit" }), ("EditProductCategory", new object[] { "CatePk", cat, "CategoryName", u }),
                ("Product", new object[] { "ProductName", u }), ("EditProduct", new object[] { "ProductPk", product, "ProductName", u }),
                ("Banner", new object[] { "Title", u, "BannerImage", Png }), ("EditBanner", new object[] { "BannerPk", banner, "Title", u }),
                ("DiscountBanner", new object[] { "Title", u, "BannerImage", Png }), ("EditDiscountBanner", new object[] { "DBannerPk", discount, "Title", u }) })
            {
                string answer = form == null ? site.Get("/Admin/" + path) : site.PostFiles("/Admin/" + path, form);
                Assert.Contains("Staff sign-in", answer);
                Assert.DoesNotContain(subject, answer);
            }
            // AND binds before OR, so the first count covers categories named u plus the kept
            // category if it was deactivated. Renamed or newly added products and banners are
            // counted through the name u. The total must be 0.
            Assert.Equal(0, Int("SELECT (SELECT COUNT(*) FROM Tbl_ProductCategory WHERE CategoryName = @p0 OR CatePk = @p1 AND IsActive = 0) + (SELECT COUNT(*) FROM Tbl_Product WHERE ProductName = @p0)"
                + " + (SELECT COUNT(*) FROM Tbl_Banner WHERE Title = @p0) + (SELECT COUNT(*) FROM Tbl_DiscountBanner WHERE Title = @p0)", u, cat));
        }

        // J26
        [Fact]
        public void AnOrderIsAssignedDeliveredAndCompleted()
        {
            var customer = Site.Customer();
            // A line with 2 units of the product priced 200 and 1 unit of the product priced 150
            // gives the total of 550 checked below, if the second argument of Db.Product is the
            // price.
            int no = customer.Order(Db.Product(Db.Unique("Stevia"), 200), 2, Db.Product(Db.Unique("Stevia"), 150), 1);
            // The pending list carries each order number in a field named Order.
            Assert.Contains("name=\"Order\" value=\"" + no + "\"", admin.Get("/Admin/PendingOrderList?orderStatus=Pending"));
            // The order is assigned through the CRM controller's action, and its DeliveryFk must
            // then hold that delivery man.
            Assert.Contains("Assigned", admin.Post("/Admin_CRM/AddDeliveryMan", "Order", no, "delPk", Site.DeliveryMan, "delDate", "2024-06-01"));
            Assert.Equal(Site.DeliveryMan, Int("SELECT DeliveryFk FROM Tbl_Order WHERE OrderNo = @p0", no));
            // The inventory step and Site.Delivered come before the admin's CompleteOrder, so the
            // order is in the delivered list whose link is checked next.
            Site.As("Inventory Manager").Post("/Inventory/CompleteOrderFromInventory", "orderNo", no);
            Site.Delivered("Order", no);
            Assert.Contains("/Admin/CompleteOrder?CompleteOrderNo=" + no, admin.Get("/Admin/DeliverdList?orderStatus=Delivered"));
            admin.Get("/Admin/CompleteOrder?CompleteOrderNo=" + no);
            Assert.Contains("ViewOrderNo=" + no + "\"", admin.Get("/Admin/CompleteOrderList"));
            Assert.Contains("ViewOrderNo=" + no + "\"", admin.Get("/Admin/OrderList?orderStatus=Complete"));
            string view = admin.Get("/Admin/ViewOrder?ViewOrderNo=" + no);
            Assert.Contains("Status: Complete", view);
            // 2 × 200 + 1 × 150 = 550.
            Assert.Contains("Total price: 550<", view);
            // A separate order cancelled by the customer must appear in the cancel list.
            int cancelled = customer.Order(Db.Product(Db.Unique("Stevia")), 1);
            customer.Get("/Home/CancelOrder?OrderNo=" + cancelled);
            Assert.Contains("ViewOrderNo=" + cancelled + "\"", admin.Get("/Admin/CancelOrderList?orderStatus=Cancel"));
        }

        // J27
        [Fact]
        public void BillsShowOrderOrBulkInvoiceCustomerAddressAndQrCode()
        {
            var customer = new Site();
            // NewCustomer returns the email, which every bill must show.
            string email = customer.NewCustomer(), name = Db.Unique("Stevia");
            int a = Db.Product(name, 200), b = Db.Product(Db.Unique("Stevia"), 150), no = customer.Order(a, 2, b, 1);
            string bill = admin.Get("/Admin/Bill?ViewOrderNo=" + no);
            // An amount of 550 plus 18% tax (99) gives a total of 649. Both bill kinds also embed
            // a base64 PNG data URI.
            foreach (var part in new[] { "Order: " + no, email, "MG Road", "Amount: 550<", "Tax (18%): 99<", "Total: 649<", "data:image/png;base64,iVBOR" }) Assert.Contains(part, bill);
            int bulk = customer.BulkOrder(a, 25);
            bill = admin.Get("/Admin/Bill?bulk=" + bulk);
            // The bulk line shows name, price 200 and quantity 25. The total prints empty because
            // no TotalPrice is stored yet.
            foreach (var part in new[] { "<td>" + name + "</td><td>200</td><td>25</td>", email, "Total: </p>", "data:image/png;base64,iVBOR" }) Assert.Contains(part, bill);
            Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET TotalPrice = 1000 WHERE BulkPk = @p0", bulk);
            // Once TotalPrice is set to 1000, the bulk bill adds 18%: 1000 × 1.18 = 1180.
            Assert.Contains("Total: 1180<", admin.Get("/Admin/Bill?bulk=" + bulk));
            // An exchange request for the second product, sent with the antiforgery token taken
            // from the customer's page for this order.
            customer.Post("/Home/ProductReturn", "__RequestVerificationToken", customer.Token(no), "OrderId", no, "ProductId", b, "Reasion", "Wrong size", "changep", "Change Product");
            // OrderPk picks the single row of that product within the order, which the return bill
            // needs along with the order number.
            int pk = Int("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0 AND ProductFk = @p1", no, b);
            bill = admin.Get("/Admin/ReturntAndChangeBill?OrderNo=" + no + "&OrderPk=" + pk);
            foreach (var part in new[] { "Status: Change", email, "MG Road" }) Assert.Contains(part, bill);
        }

        // J28
        [Fact]
        public void AReturnIsPickedUpListedViewedAndCompleted()
        {
            var customer = Site.Customer();
            // The returned product costs 200 × 2 = 400, the total checked on the return view.
            int product = Db.Product(Db.Unique("Stevia"), 200), changed = Db.Product(Db.Unique("Stevia"), 150), no = customer.Order(product, 2, changed, 1);
            int pk = Int("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0 AND ProductFk = @p1", no, product);
            Site.Deliver(no);
            // Baseline count, so the end of the test can check it returns to this figure once both
            // requests are completed.
            int returns = Figure(admin.Get("/Admin/OrderManagment"), "Returns and exchanges");
            customer.Post("/Home/ProductReturn", "__RequestVerificationToken", customer.Token(no), "OrderId", no, "ProductId", product, "Reasion", "Broken seal", "returnp", "Retrun Product");
            customer.Post("/Home/ProductReturn", "__RequestVerificationToken", customer.Token(no), "OrderId", no, "ProductId", changed, "Reasion", "Wrong size", "changep", "Change Product");
            // Builds the completion URL, looking up the row key of the given product inside this
            // order each time it is called.
            Func<int, string> complete = p => "/Admin/CompleteReturnAndChangeProduct?OrderNo=" + no + "&ProductPk=" + p + "&UserId=" + customer.Uid + "&OrderPk=" + Int("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0 AND ProductFk = @p1", no, p);
            // Before Site.Delivered runs, completing the return is refused with "Order Not
            // Completes".
            Assert.Contains("Order Not Completes", admin.Get(complete(product)));
            Site.Delivered("Order", no);
            Assert.Contains(complete(product), admin.Get("/Admin/ReturnProductOrderList"));
            string view = admin.Get("/Admin/ViewReturnAndChangeProduct?OrderPk=" + pk + "&OrderNo=" + no);
            Assert.Contains("Broken seal", view);
            Assert.Contains("Total price: 400<", view);
            Assert.Contains("Order Completed", admin.Get(complete(product)));
            Assert.Contains("Order Completed", admin.Get(complete(changed)));
            // Both rows of the order end up Complete, and both return rows are active (SUM of 2).
            Assert.Equal(2, Int("SELECT COUNT(*) FROM Tbl_Order WHERE OrderNo = @p0 AND OrderStatus = 'Complete'", no));
            Assert.Equal(2, Int("SELECT SUM(IsAvtive) FROM Tbl_RetunProduct WHERE OrderFk = @p0", no));
            Assert.Equal(returns, Figure(admin.Get("/Admin/OrderManagment"), "Returns and exchanges"));
        }

        // J29
        [Fact]
        public void BulkOrdersOfACustomerAndTheirDetailAreShown()
        {
            int user = Customer();
            string product = Db.Unique("Bulk stevia");
            // A bulk invoice with order number 8 and a 25-unit line is inserted directly, with no
            // ordering through the site.
            int bulk = Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (IsActive, UserPk, Status, OrderNo, Invoice, cDate, TotalPrice) VALUES (1, @p0, 'Pending', 8, 'BLK8', @p1, 500)", user, DateTime.Now);
            Db.Insert("INSERT INTO Tbl_BulkProductMaster (prodFk, bulkFk, isaCative, userFk, orderQntt, cdate) VALUES (@p0, @p1, 1, @p2, 25, @p3)", Db.Product(product), bulk, user, DateTime.Now);
            string detail = "/Admin/BulkOrder_Detail?bulk=" + bulk + "&user=" + user;
            Assert.Contains(detail, admin.Get("/Admin/BulkOrderByAdmin?UserId=" + user));
            string page = admin.Get(detail);
            Assert.Contains(product, page);
            // The detail page shows the ordered quantity in its own table cell.
            Assert.Contains("<td>25</td>", page);
        }

        // J30
        [Fact]
        public void AnAdminChangesThePasswordAndSignsOut()
        {
            // A separate admin account, so changing its password leaves the shared Admin session
            // alone.
            string email = Guid.NewGuid().ToString("N") + "@cyvedex.local";
            int id = Db.Insert("INSERT INTO Tbl_AdminLogin (Name, Email, Password, AdminType, IsActive) VALUES ('Second admin', @p0, 'old1', 'Admin', 1)", email);
            var site = new Site();
            site.Post("/Home/AdminLogin", "UserId", email, "Password", "old1", "user", "Admin");
            // The change page carries the signed-in admin's key in a field named AdminId.
            Assert.Contains("name=\"AdminId\" value=\"" + id + "\"", site.Get("/Admin/ChangeAdminPassword"));
            // A successful change sends the admin back to the sign-in page. The sign-in after it
            // proves the new password works.
            Assert.Equal("/Home/AdminLogin", Site.Target(site.Post("/Admin/ChangeAdminPassword", "AdminId", id, "Email", email, "Password2", "new2")));
            Assert.Equal("/Admin/DashBoard", Site.Target(site.Post("/Home/AdminLogin", "UserId", email, "Password", "new2", "user", "Admin")));
            Assert.Equal("/Home/AdminLogin", Site.Target(site.Get("/Admin/Logout")));
            // After logout, the dashboard no longer shows its "New orders" figure.
            Assert.DoesNotContain("New orders", site.TryGet("/Admin/DashBoard"));
        }

        [Fact]
        public void AFailedPasswordChangeReturnsToTheChangePage()
        {
            // AdminId 0 matches no admin, so the change fails and sends the admin back to the
            // change page.
            Assert.Equal("/Admin/ChangeAdminPassword", Site.Target(admin.Post("/Admin/ChangeAdminPassword", "AdminId", 0, "Email", "x@mail.test", "Password2", "new")));
        }

        [Fact]
        public void AYearAndMonthShowOnlyThatMonth()
        {
            // One message in a past month and one now. Filtering on that year and month must show
            // only the first.
            string old = Message(new DateTime(2021, 3, 5)), now = Message(DateTime.Now);
            string page = admin.Get("/Admin/ContactUs?Year=2021&Month=3");
            Assert.Contains(old, page);
            Assert.DoesNotContain(now, page);
        }

        [Fact]
        public void YearAndMonthZeroShowEveryMonth()
        {
            string old = Message(new DateTime(2021, 3, 5)), now = Message(DateTime.Now);
            // A year and month of 0 remove the date filter, so both messages appear.
            string page = admin.Get("/Admin/ContactUs?Year=0&Month=0");
            Assert.Contains(old, page);
            Assert.Contains(now, page);
        }

        [Fact]
        public void AnEmptyFilterShowsEveryMonthOrForCategoriesThisMonth()
        {
            string old = Message(new DateTime(2021, 3, 5)), now = Message(DateTime.Now);
            // Empty filter values also show every month for messages.
            string page = admin.Get("/Admin/ContactUs?Year=&Month=");
            Assert.Contains(old, page);
            Assert.Contains(now, page);
            string oldCategory = Db.Unique("Category"), newCategory = Db.Unique("Category");
            Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive, CreatedDate) VALUES (@p0, 1, @p1)", oldCategory, new DateTime(2021, 3, 5));
            Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive, CreatedDate) VALUES (@p0, 1, @p1)", newCategory, DateTime.Now);
            // For categories, the same empty filter sent by POST shows only categories created
            // this month.
            page = admin.Post("/Admin/ProductCategory", "Year", "", "Month", "");
            Assert.DoesNotContain(oldCategory, page);
            Assert.Contains(newCategory, page);
        }

        [Fact]
        public void ASecondPromoCodeOfTheSameNameIsRefused()
        {
            // The code is posted in lower case twice. The count looks for its upper-case form, so
            // exactly one active promo code must remain.
            string code = "p" + Guid.NewGuid().ToString("N").Substring(0, 8);
            admin.Post("/Admin/PromoCode", "PromoName", code, "PromoPrice", "50", "PromoDescription", "First");
            Assert.Contains("not added", admin.Post("/Admin/PromoCode", "PromoName", code, "PromoPrice", "80", "PromoDescription", "Second"));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM Tbl_PromoCode WHERE PromoName = @p0 AND IsActive = 1", code.ToUpper()));
        }

        [Fact]
        public void OnlyTheOnlyActiveBestDealBannerCannotBeDeleted()
        {
            string old = Db.Unique("Deal"), title = Db.Unique("Deal");
            // Both banners are added with ActiveBanner on, title second.
            foreach (var t in new[] { old, title }) admin.PostFiles("/Admin/BestDealBanner", "Title", t, "BannerImage", Png, "ActiveBanner", "on");
            Func<string, string> delete = t => admin.Get("/Admin/DeleteBestDealBanner?BannerId=" + Int("SELECT BDBPk FROM Tbl_BestDealBanner WHERE Title = @p0", t));
            // Deleting the banner added second is refused with a message about activating another
            // banner, while the first one can be deleted.
            Assert.Contains("active other banner", delete(title));
            Assert.Contains("Banner Deleted", delete(old));
            string page = admin.Get("/Admin/GetAllBestDealBanner");
            Assert.Contains(title, page);
            Assert.DoesNotContain(old, page);
        }

        [Fact]
        public void CompleteOrderCompletesOnlyDeliveredCashOrders()
        {
            var customer = Site.Customer();
            // The cash order is delivered by Site.Deliver, pending is never delivered, and online
            // is written as a delivered order with the Online payment method.
            int product = Db.Product(Db.Unique("Stevia")), cash = customer.Order(product, 1), pending = customer.Order(product, 1), online = Order(Customer(), "Delivered", "Online", 100, 1);
            Site.Deliver(cash);
            // All three are sent to CompleteOrder, and only the delivered cash order may change
            // status.
            foreach (int no in new[] { cash, online, pending }) admin.Get("/Admin/CompleteOrder?CompleteOrderNo=" + no);
            Assert.Equal("Complete", Status(cash));
            Assert.Equal("Delivered", Status(online));
            Assert.Equal("Pending", Status(pending));
        }

        [Fact]
        public void SignedOutVisitorsAreSentToTheSignInAndChangeNothing()
        {
            // The other admin's password starts as old1, so an unchanged password shows the
            // signed-out change did nothing.
            int no = Order(Customer(), "Delivered", "Cash", 100, 1), other = Db.Insert("INSERT INTO Tbl_AdminLogin (Name, Email, Password, AdminType, IsActive) VALUES ('Other', 'o@mail.test', 'old1', 'Admin', 1)");
            string title = Db.Unique("Deal"), code = "P" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            admin.PostFiles("/Admin/BestDealBanner", "Title", title, "BannerImage", Png);
            int banner = Int("SELECT BDBPk FROM Tbl_BestDealBanner WHERE Title = @p0", title);
            var visitor = new Site();
            // Every call comes from a visitor with no sign-in, and each answer must be the staff
            // sign-in page.
            foreach (string answer in new[] { visitor.Get("/Admin/CompleteOrder?CompleteOrderNo=" + no), visitor.Get("/Admin/Bill?ViewOrderNo=" + no), visitor.Post("/Admin/CloseRecentOrder"),
                visitor.Post("/Admin/ChangeAdminPassword", "AdminId", other, "Email", "x@mail.test", "Password2", "new"), visitor.Post("/Admin/PromoCode", "PromoName", code, "PromoPrice", "50"),
                visitor.PostFiles("/Admin/BestDealBanner", "Title", code, "BannerImage", Png), visitor.PostFiles("/Admin/EditBestDealBanner", "BDBPk", banner, "Title", code) })
                Assert.Contains("Staff sign-in", answer);
            Assert.Equal("Delivered", Status(no));
            // Order writes IsSeen 0, so 0 here shows the visitor's CloseRecentOrder marked
            // nothing.
            Assert.Equal(0, Int("SELECT IsSeen FROM Tbl_Order WHERE OrderNo = @p0", no));
            Assert.Equal("old1", Db.Scalar("SELECT Password FROM Tbl_AdminLogin WHERE AdminIdPk = @p0", other));
            // Neither the promo post nor the banner posts may leave a row under the code.
            Assert.Equal(0, Int("SELECT COUNT(*) FROM Tbl_PromoCode WHERE PromoName = @p0", code) + Int("SELECT COUNT(*) FROM Tbl_BestDealBanner WHERE Title = @p0", code));
        }
    }
}
