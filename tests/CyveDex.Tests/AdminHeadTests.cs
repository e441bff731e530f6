/*
 * End-to-end tests of the Admin Head pages. Each test seeds rows with raw SQL or through customer
 * and staff actions on the site, then fetches Admin Head lists, reports, dashboards and JSON
 * endpoints, checking that they show, hide or total exactly those rows. The tests search page HTML
 * for the names they seeded, and they read counts and totals as before/after differences, so the
 * checks hold in a database that already has other rows. Some tests move dates to years such as
 * 2038 or 2039 so that month filters single out their own rows.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace CyveDex.Tests
{
    public class AdminHeadTests
    {
        /// <summary>
        /// Read once, so every inserted date and every month and year put into a query string in
        /// this class share the same instant.
        /// </summary>
        static readonly DateTime Now = DateTime.Now;

        static int Customer(string name)
        {
            return Db.Insert("INSERT INTO Tbl_Registration (Name, Email, PhoneNo, uniqId, City, IsActive, CreatedDate) VALUES (@p0, @p1, '9000000000', 'AH1', 'Pune', 1, @p2)", name, name.Replace(" ", "") + "@mail.test", Now);
        }

        /// <summary>
        /// Callers use the returned int as the supplier key in tbl_OrderProduct.Supp_fk and
        /// Tbl_SuppliearPaidMaster.SuppliearFk.
        /// </summary>
        static int Supplier(string name) { return Db.Insert("INSERT INTO SupplierMaster (suppliername, isactive) VALUES (@p0, 1)", name); }

        static void SupplierOrder(int supplier, string invoice, string status, double amount, DateTime? returned = null)
        {
            // The order date and the receive date are both Now; the status text is stored exactly
            // as given, including the leading space in the " Recieved" that callers pass, and a
            // null returned date leaves Return_date NULL.
            Db.Insert("INSERT INTO tbl_OrderProduct (Supp_fk, SupOrderNo, Invoice, Amount, Status, OrderBY, IsActive, Order_date, Recieve_date, Return_date) VALUES (@p0, 1, @p1, @p2, @p3, 'Admin', 1, @p4, @p4, @p5)",
                supplier, invoice, amount, status, Now, returned);
        }

        static void SupplierPay(int supplier, string transaction, DateTime date)
        {
            // Every payment is 250, Online; only the supplier, the transaction number and the date
            // vary, and the tests search pages for the transaction number.
            Db.Insert("INSERT INTO Tbl_SuppliearPaidMaster (SuppliearFk, transactioNo, PayMode, Amount, PayDate, IsActive) VALUES (@p0, @p1, 'Online', 250, @p2, 1)", supplier, transaction, date);
        }

        static void Fund(int user, string transaction, DateTime date)
        {
            // Seeds a 400 Bulk fund entered by Admin, with the given date stamped as both
            // transferdate and cdate.
            Db.Insert("INSERT INTO PaymentMaster (cust_FK, order_no, fund_type, PayMode, transactid, FundMaster, amount, transferdate, cdate) VALUES (@p0, 1, 'Bulk', 'Online', @p1, 'Admin', 400, @p2, @p2)", user, transaction, date);
        }

        static string AddFund(object orderNo, object user, string transaction)
        {
            // Posts the finance manager's add-fund form for an amount of 118 dated today and
            // returns the response page; orderNo and user are objects so a value read back from
            // the database can be passed through unchanged.
            return Site.As("Finance Manager").Post("/Admin_Finance/SaveAddFund", "order_no", orderNo, "cust_FK", user, "DistFk", 0, "fund_type", "Online Transaction", "PayMode", "Full",
                "transactid", transaction, "amount", 118, "transferdate", Now.ToString("yyyy-MM-dd"));
        }

        /// <summary>The CRM manager registers a complaint on a product of a customer's order; returns its Complain_Pk.</summary>
        static int Complain(int user, int orderNo, int product)
        {
            Site.As("CRM Manager").Post("/Admin_CRM/SaveComplain", "userfk", user, "ordertype", "Non-Bulk Order", "orderNo", orderNo, "prodFk", product, "dQntt", 1, "fault", "Broken seal", "desc", "Damaged");
            // The form post's response is ignored, and the new key is read back as the highest
            // Complain_Pk for the product; the products passed in are seeded fresh by each test.
            return Convert.ToInt32(Db.Scalar("SELECT MAX(Complain_Pk) FROM Tbl_Register_Complain_Master WHERE prodfk = @p0", product));
        }

        static double Figure(string page, string label)
        {
            // Takes the first run of digits, dots or minus signs after the label and optional
            // whitespace, and parses it with the invariant culture, so "New orders: 12" gives 12;
            // if the label is missing, Groups[1] is empty and double.Parse throws, which fails the
            // test.
            return double.Parse(Regex.Match(page, Regex.Escape(label) + @"\s*([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void J31_DashboardCountsNewOrdersShowsLowStockAndLeadsToEachDashboard()
        {
            string low = Db.Unique("Low stevia");
            int product = Db.Product(low, quantity: 4), other = Db.Product(Db.Unique("Stevia"));
            var head = Site.As("Admin Head");
            // The count is read before ordering; three orders follow, one of them holding both
            // products, and the count must rise by exactly three, so it counts orders, not order
            // lines.
            double before = Figure(head.Get("/AdminHead/DashBoard"), "New orders:");
            var customer = Site.Customer();
            customer.Order(other, 1);
            customer.Order(other, 1, product, 1);
            customer.Order(product, 1);
            string page = head.Get("/AdminHead/DashBoard");
            Assert.Equal(before + 3, Figure(page, "New orders:"));
            // The product seeded with quantity 4 must be listed on the dashboard.
            Assert.Contains(low, page);
            foreach (string dashboard in new[] { "Admin_DashBoard", "OrderManagment", "InventoryDashboard", "ReportDashboard", "FinanceDashboard", "CRMDashboard" })
            {
                Assert.Contains("/AdminHead/" + dashboard, page);
                // The fetched page is discarded; the loop checks that each link exists and that
                // its request goes through.
                head.Get("/AdminHead/" + dashboard);
            }
        }

        [Fact]
        public void J32_OrderListsShowEachOrderUnderItsStatusAndMonth()
        {
            var customer = Site.Customer();
            string pending = Db.Unique("Pending stevia"), delivered = Db.Unique("Delivered stevia"), completed = Db.Unique("Completed stevia"), cancelled = Db.Unique("Cancelled stevia");
            // Four orders reach different states: one stays pending, one is cancelled by the
            // customer, two are delivered, and Admin then completes one of the delivered two.
            customer.Order(Db.Product(pending), 1);
            int d = customer.Order(Db.Product(delivered), 1), c = customer.Order(Db.Product(completed), 1);
            customer.Get("/Home/CancelOrder?OrderNo=" + customer.Order(Db.Product(cancelled), 1));
            Site.Deliver(d);
            Site.Deliver(c);
            Site.As("Admin").Get("/Admin/CompleteOrder?CompleteOrderNo=" + c);
            var head = Site.As("Admin Head");
            string page = head.Get("/AdminHead/PendingOrderLis");
            Assert.Contains(pending, page);
            Assert.DoesNotContain(delivered, page);
            page = head.Get("/AdminHead/CancelOrderList");
            Assert.Contains(cancelled, page);
            Assert.DoesNotContain(delivered, page);
            // Both finished orders move to June 2038: the unfiltered list must still show them,
            // the current-month query must drop them and Year=2038&Month=6 must list them.
            Db.Execute("UPDATE Tbl_Order SET OrderDate = @p0 WHERE OrderNo IN (@p1, @p2)", new DateTime(2038, 6, 10), d, c);
            foreach (string list in new[] { "/AdminHead/DeliverdList", "/AdminHead/SaleProductReport" })
            {
                page = head.Get(list);
                Assert.Contains(delivered, page);
                Assert.Contains(completed, page);
                Assert.DoesNotContain(pending, page);
                page = head.Get(list + "?Year=" + Now.Year + "&Month=" + Now.Month);
                Assert.DoesNotContain(delivered, page);
                Assert.DoesNotContain(completed, page);
                page = head.Get(list + "?Year=2038&Month=6");
                Assert.Contains(delivered, page);
                Assert.Contains(completed, page);
            }
            int stevia = Db.Product(Db.Unique("Bulk stevia")), gone = customer.BulkOrder(stevia, 5), sent = customer.BulkOrder(stevia, 5);
            // In SQLite, || joins text, so key 15 gets the invoice BI15; IsActive = BulkPk <> @p0
            // gives 0 for the first bulk order and 1 for the second, so only the second stays
            // active.
            Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET Status = 'Delivered', IsActive = BulkPk <> @p0, Invoice = 'BI' || BulkPk WHERE BulkPk IN (@p0, @p1)", gone, sent);
            Assert.DoesNotContain("<td>BI" + gone + "</td>", head.Get("/AdminHead/SaleProductReport"));
            // Even the active delivered bulk order must not appear for Year=2038&Month=0.
            Assert.DoesNotContain("<td>BI" + sent + "</td>", head.Get("/AdminHead/SaleProductReport?Year=2038&Month=0"));
        }

        [Fact]
        public void J33_ListsShowWhatTheShopHolds()
        {
            string customer = Db.Unique("Listed customer"), distributor = Db.Unique("Listed distributor"), product = Db.Unique("Listed stevia");
            string banner = Db.Unique("Listed banner"), promo = Db.Unique("PROMO"), supplier = Db.Unique("Listed supplier"), delivery = Db.Unique("dm").Replace(" ", "") + "@mail.test";
            // Each kind of record is seeded with raw SQL, so each Admin Head list is checked
            // against rows it did not create.
            int user = Customer(customer);
            Db.Insert("INSERT INTO Tbl_Distributor (nameOfDist, emailOfDist, IsActive) VALUES (@p0, 'd@mail.test', 1)", distributor);
            Db.Product(product);
            Db.Insert("INSERT INTO Tbl_Banner (Title, Description, IsActive, BannerActive, CreatedDate) VALUES (@p0, 'Sale', 1, 1, @p1)", banner, Now);
            Db.Insert("INSERT INTO Tbl_PromoCode (PromoName, PromoPrice, IsActive, CreatedDate) VALUES (@p0, 20, 1, @p1)", promo, Now);
            Db.Insert("INSERT INTO Tbl_DeliveryManMaster (delEmail, delpass, IsActive) VALUES (@p0, 'pw', 1)", delivery);
            Supplier(supplier);
            var head = Site.As("Admin Head");
            string users = head.Get("/AdminHead/RegisterUserList");
            Assert.Contains(customer, users);
            // The user list must link each customer to the bulk-order page by registration key,
            // and that page must show the customer's name.
            Assert.Contains("/AdminHead/BulkOrderByAdmin?UserId=" + user, users);
            Assert.Contains(customer, head.Get("/AdminHead/BulkOrderByAdmin?UserId=" + user));
            Assert.Contains(distributor, head.Get("/AdminHead/DistributorList"));
            Assert.Contains(product, head.Get("/AdminHead/ProductList"));
            Assert.Contains(banner, head.Get("/AdminHead/BannerList"));
            Assert.Contains(promo, head.Get("/AdminHead/PromoCode"));
            Assert.Contains(delivery, head.Get("/AdminHead/DeliveryManList"));
            Assert.Contains(supplier, head.Get("/AdminHead/SupplierList"));
        }

        [Fact]
        public void J34_MoneyPagesShowPurchasesSalesAndPayments()
        {
            string supplier = Db.Unique("Paid supplier"), purchase = Db.Unique("PINV"), payment = Db.Unique("SPAY"), fund = Db.Unique("FUND");
            int sup = Supplier(supplier);
            SupplierOrder(sup, purchase, " Recieved", 700);
            SupplierPay(sup, payment, Now);
            var customer = Site.Customer();
            int product = Db.Product(Db.Unique("Sold stevia")), no = customer.Order(product, 1), bulk = customer.BulkOrder(product, 20);
            Site.Deliver(no);
            // The response must confirm the fund with "successfully added".
            Assert.Contains("successfully added", AddFund(no, customer.Uid, fund));
            // The shop's first order is number 1000; its payment is added unless it has one.
            AddFund(1000, Db.Scalar("SELECT UserFk FROM Tbl_Order WHERE OrderNo = 1000"), Db.Unique("FIRST"));
            var head = Site.As("Admin Head");
            Assert.Contains(purchase, head.Get("/AdminHead/purchaseList"));
            string sales = head.Get("/AdminHead/SaleList");
            Assert.Contains(fund, sales);
            // Matching the opening <tr><td> ties 1000 to the first cell of a row, so the same
            // digits in an amount elsewhere on the page do not satisfy the check.
            Assert.Contains("<tr><td>1000</td>", sales);
            Assert.Contains("/AdminHead/BulkOrderUserPayDetail?UserId=" + customer.Uid, sales);
            string detail = head.Get("/AdminHead/BulkOrderUserPayDetail?UserId=" + customer.Uid);
            // The bulk order is found by its OrderNo, which is read from Tbl_BulkInvoiceMaster
            // because the int that BulkOrder returned is used as the BulkPk.
            Assert.Contains("<tr><td>" + Db.Scalar("SELECT OrderNo FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk) + "</td>", detail);
            Assert.Contains(fund, detail);
            Assert.Contains(payment, head.Get("/AdminHead/TotalPurchaseRecord"));
            Assert.Contains(fund, head.Get("/AdminHead/TotalSaleRecord"));
            Assert.Contains("/AdminHead/totalPaidToSupplier?SupPk=" + sup, head.Get("/AdminHead/PaidPayToSupplierList"));
            string paid = head.Get("/AdminHead/totalPaidToSupplier?SupPk=" + sup);
            Assert.Contains(payment, paid);
            Assert.Contains(purchase, paid);
            // The yearly purchase endpoint answers JSON, and the current month must appear in it
            // as "month":N, for example "month":7 in July.
            Assert.Contains("\"month\":" + Now.Month, head.Post("/AdminHead/GetPurchasePaymentDetailsByYear", "year", Now.Year));
        }

        [Fact]
        public void J35_StockAndReportPagesShowReceiptsReturnsAndDispatchesAndFilterByMonth()
        {
            string supplier = Db.Unique("Stock supplier"), received = Db.Unique("RINV"), returned = Db.Unique("RETINV"), dispatched = Db.Unique("Dispatched stevia"), assigned = Db.Unique("Assigned stevia");
            string earlier = Db.Unique("Earlier stevia"), old = Db.Unique("OLDINV");
            int sup = Supplier(supplier), late = Db.Product(Db.Unique("Late stevia"));
            // One supplier order is received this year, one has its receipt date moved back a
            // year, and one is half received with a return date of Now.
            SupplierOrder(sup, received, " Recieved", 500);
            SupplierOrder(sup, old, " Recieved", 100);
            Db.Execute("UPDATE tbl_OrderProduct SET Recieve_date = @p0 WHERE Invoice = @p1", Now.AddYears(-1), old);
            SupplierOrder(sup, returned, "Half Recieve", 300, Now);
            // A supplier order sent back before anything of it was received has no receipt date.
            var inventory = Site.As("Inventory Manager");
            // A further supplier order goes through the inventory pages: it is ordered for 20
            // units, finalised, and then 5 units are returned; item reads one column of that
            // order's joined rows by the product key.
            inventory.Post("/Inventory/OrderProductFromSupplier", "sup", sup, "prod", late, "orderQntt", 20);
            inventory.Get("/Inventory/FinalSuplierOrder");
            Func<string, object> item = c => Db.Scalar("SELECT " + c + " FROM Tbl_PRoductOrderFromSupplier p JOIN tbl_OrderProduct o ON o.Oerder_pk = p.OrderFk WHERE p.prodfk = @p0", late);
            inventory.Post("/Inventory/Return_product", "ret", item("OrderFk"), "ordprodPk", item("OrderSuplierProPK"), "ReturnQuantity", 5, "Returndate", Now.ToString("yyyy-MM-dd"));
            // This order's number as the first cell of a row; it must appear in the unfiltered
            // lists and disappear once a month filter is applied.
            string undated = "<tr><td>" + item("SupOrderNo") + "</td>";
            var customer = Site.Customer();
            // Of the customer orders, one is delivered now, one is only assigned, and one is
            // delivered but has its CompleteOrderDate moved back a year; a complaint on the first
            // is assigned as well.
            int product = Db.Product(dispatched), no = customer.Order(product, 1), waiting = customer.Order(Db.Product(assigned), 1), before = customer.Order(Db.Product(earlier), 1);
            Site.Deliver(no);
            Site.Deliver(before);
            Db.Execute("UPDATE Tbl_Order SET CompleteOrderDate = @p0 WHERE OrderNo = @p1", Now.AddYears(-1), before);
            Site.Assign("Order", waiting);
            Site.Assign("comPk", Complain(customer.Uid, no, product));
            var head = Site.As("Admin Head");
            // day is sent empty, so these queries filter by month and year only.
            string month = "?day=&month=" + Now.Month + "&year=" + Now.Year;
            string page = head.Get("/AdminHead/RecieveOrder");
            Assert.Contains(received, page);
            Assert.Contains(undated, page);
            page = head.Get("/AdminHead/RecieveOrder" + month);
            Assert.Contains(received, page);
            Assert.DoesNotContain(undated, page);
            page = head.Get("/AdminHead/ReturnProductList");
            Assert.Contains(returned, page);
            Assert.Contains(undated, page);
            Assert.DoesNotContain(received, page);
            page = head.Get("/AdminHead/ReturnProductList" + month);
            Assert.Contains(returned, page);
            Assert.DoesNotContain(undated, page);
            Assert.Contains(received, head.Get("/AdminHead/Purchase_Product_Report"));
            page = head.Get("/AdminHead/ManageInventory");
            Assert.Contains(dispatched, page);
            Assert.Contains(assigned, page);
            // With the month filter, only the order delivered this month remains; both the
            // assigned order and the one completed a year earlier drop out.
            page = head.Get("/AdminHead/ManageInventory" + month);
            Assert.Contains(dispatched, page);
            Assert.DoesNotContain(assigned, page);
            Assert.DoesNotContain(earlier, page);
            // With day and month at 0 and a year given, the list filters by year alone, so the
            // invoice received a year ago drops out.
            page = head.Get("/AdminHead/purchaseList?day=0&month=0&year=" + Now.Year);
            Assert.Contains(received, page);
            Assert.DoesNotContain(old, page);
            Assert.Contains(dispatched, head.Get("/AdminHead/SaleReturnReport"));
            Assert.Contains("/AdminHead/SaleReturnReport", head.Get("/AdminHead/Return_Product_Report"));
            // The finance manager's purchase payments answer 500 on an order returned before any receipt: once checked, it goes.
            inventory.Post("/Inventory/Delete", "orderPk", item("OrderFk"));
            // The half-received order is set inactive with raw SQL, after which the purchase
            // report must no longer list it.
            Db.Execute("UPDATE tbl_OrderProduct SET IsActive = 0 WHERE Invoice = @p0", returned);
            Assert.DoesNotContain(returned, head.Get("/AdminHead/Purchase_Product_Report"));
        }

        [Fact]
        public void J36_ComplaintListsSplitPendingFromDeliveredAndFilterByDate()
        {
            string open = Db.Unique("Open stevia"), delivered = Db.Unique("Delivered stevia"), closed = Db.Unique("Closed stevia");
            int o = Db.Product(open), d = Db.Product(delivered), c = Db.Product(closed);
            var customer = Site.Customer();
            // One order holds all three products, so the three complaints differ only in what
            // happens next: one stays open, one is assigned and delivered, and one is closed with
            // the OTP stored on its complaint row.
            int no = customer.Order(o, 1, d, 1, c, 1);
            Site.Deliver(no);
            Complain(customer.Uid, no, o);
            int pk = Complain(customer.Uid, no, d);
            Site.Assign("comPk", pk);
            Site.Delivered("comPk", pk);
            pk = Complain(customer.Uid, no, c);
            Site.As("CRM Manager").Post("/Admin_CRM/Close_Complain", "compk", pk, "OTP", Db.Scalar("SELECT OtpOfOrder FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0", pk));
            var head = Site.As("Admin Head");
            string all = head.Get("/AdminHead/All_Complain_List");
            Assert.Contains(open, all);
            Assert.Contains(closed, all);
            // Filtered to today, the pending list keeps only the open complaint; the same list for
            // the previous month must not show it.
            string pending = head.Get("/AdminHead/PendinComplaim_List?day=" + Now.Day + "&month=" + Now.Month + "&year=" + Now.Year);
            Assert.Contains(open, pending);
            Assert.DoesNotContain(delivered, pending);
            Assert.DoesNotContain(closed, pending);
            DateTime before = Now.AddMonths(-1);
            Assert.DoesNotContain(open, head.Get("/AdminHead/PendinComplaim_List?month=" + before.Month + "&year=" + before.Year));
            string done = head.Get("/AdminHead/DeliverComplaim_List");
            Assert.Contains(delivered, done);
            Assert.Contains(closed, done);
            Assert.DoesNotContain(open, done);
            // Filtered to the current month, the delivered list keeps the closed complaint but
            // drops the one that was assigned and then delivered.
            done = head.Get("/AdminHead/DeliverComplaim_List?day=&month=" + Now.Month + "&year=" + Now.Year);
            Assert.Contains(closed, done);
            Assert.DoesNotContain(delivered, done);
        }

        [Fact]
        public void J37_TheDashboardsFormChangesThePassword()
        {
            string email = Db.Unique("head").Replace(" ", "") + "@mail.test";
            int pk = Db.Insert("INSERT INTO Tbl_AdminLogin (Name, Email, Password, AdminType, IsActive) VALUES ('Second head', @p0, 'old1', 'Admin Head', 1)", email);
            // A request without a login must get the login form back, recognised by its UserId
            // field.
            Assert.Contains("name=\"UserId\"", new Site().Post("/AdminHead/ChangePassword", "pk", pk, "Email", email, "nPasswd", "anon1"));
            var head = new Site();
            head.Post("/Home/AdminLogin", "UserId", email, "Password", "old1", "user", "Admin Head");
            // After logging in, the dashboard's password form must carry this admin's key in its
            // pk field.
            Assert.Contains("name=\"pk\" value=\"" + pk + "\"", head.Get("/AdminHead/DashBoard"));
            // After the change the site sends the user to the admin login; then the new password
            // leads to the dashboard and the old one leads back to the login page.
            Assert.Equal("/Home/AdminLogin", Site.Target(head.Post("/AdminHead/ChangePassword", "pk", pk, "Email", email, "nPasswd", "new1")));
            Assert.Equal("/AdminHead/DashBoard", Site.Target(new Site().Post("/Home/AdminLogin", "UserId", email, "Password", "new1", "user", "Admin Head")));
            Assert.Equal("/Home/AdminLogin", Site.Target(new Site().Post("/Home/AdminLogin", "UserId", email, "Password", "old1", "user", "Admin Head")));
        }

        [Fact]
        public void FinanceDashboardTotalsSalesPlus18PercentTaxAndActivePurchasesAndSplitsSalesByMonth()
        {
            var customer = Site.Customer();
            // One order for 2 units, then two bulk orders of 5, of which only the first is
            // delivered.
            int product = Db.Product(Db.Unique("Finance stevia")), first = customer.Order(product, 2), bulk = customer.BulkOrder(product, 5), unsent = customer.BulkOrder(product, 5);
            Site.Deliver(first);
            Site.DeliverBulk(bulk);
            // A pending supplier order for 10 is placed before the baseline reading and one for 50
            // after it.
            SupplierOrder(Supplier(Db.Unique("Finance supplier")), null, "Pending", 10);
            var head = Site.As("Admin Head");
            string before = head.Get("/AdminHead/FinanceDashboard");
            int second = customer.Order(product, 1);
            Site.Deliver(second);
            SupplierOrder(Supplier(Db.Unique("Finance supplier")), null, "Pending", 50);
            try
            {
                // No page prices a bulk invoice.
                Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET TotalPrice = CASE BulkPk WHEN @p0 THEN 300 ELSE 1000 END WHERE BulkPk IN (@p0, @p1)", bulk, unsent);
                string after = head.Get("/AdminHead/FinanceDashboard");
                // Month 5 below shows a single unit as 118, that is 100 plus 18%; between the two
                // readings one unit and the delivered bulk order priced at 300 are added, and (100
                // + 300) × 1.18 = 472, while the undelivered bulk order at 1000 must not count.
                Assert.Equal(472, Figure(after, "Sales with 18% tax:") - Figure(before, "Sales with 18% tax:"), 6);
                // The later supplier order adds exactly 50 even though its status is Pending.
                Assert.Equal(50, Figure(after, "Purchases:") - Figure(before, "Purchases:"), 6);
                Db.Execute("UPDATE Tbl_Order SET OrderDate = @p0, CompleteOrderDate = @p0 WHERE OrderNo = @p1", new DateTime(2039, 3, 10), first);
                Db.Execute("UPDATE Tbl_Order SET OrderDate = @p0, CompleteOrderDate = @p0 WHERE OrderNo = @p1", new DateTime(2039, 5, 10), second);
                Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET recieveDate = @p0 WHERE BulkPk = @p1", new DateTime(2039, 3, 12), bulk);
                string months = head.Post("/AdminHead/GetSalePaymentDetailsByYear", "year", 2039);
                // March holds the 2-unit order and the bulk order: (200 + 300) × 1.18 = 590; May
                // holds the second order alone.
                Assert.Contains("{\"Amount\":590,\"month\":3}", months);
                Assert.Contains("{\"Amount\":118,\"month\":5}", months);
                Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET recieveDate = @p0 WHERE BulkPk = @p1", new DateTime(2039, 4, 12), bulk);
                // Once the bulk receipt date moves to April, it forms its own month: 300 × 1.18 =
                // 354.
                Assert.Contains("{\"Amount\":354,\"month\":4}", head.Post("/AdminHead/GetSalePaymentDetailsByYear", "year", 2039));
                foreach (var figures in new[] { "Sale", "Purchase" })
                    Assert.Contains("name=\"UserId\"", new Site().Post("/AdminHead/Get" + figures + "PaymentDetailsByYear", "year", 2039));
            }
            finally
            {
                // Resets TotalPrice to NULL even when an assertion fails, so the prices 300 and
                // 1000 do not carry into totals that other tests read from the same database.
                Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET TotalPrice = NULL WHERE BulkPk IN (@p0, @p1)", bulk, unsent);
            }
        }

        [Fact]
        public void OrderManagmentCountsOnlyOpenReturns()
        {
            var customer = Site.Customer();
            int product = Db.Product(Db.Unique("Returned stevia")), no = customer.Order(product, 1);
            Site.Deliver(no);
            var head = Site.As("Admin Head");
            // The label includes the closing </a>, so the figure read is the one right after the
            // link text.
            const string label = "Returns and exchanges</a>:";
            double before = Figure(head.Get("/AdminHead/OrderManagment"), label);
            // The return is posted with the customer's anti-forgery token for this order; the
            // count must rise by one, and once the return is delivered and completed by Admin it
            // must drop back.
            customer.Post("/Home/ProductReturn", "__RequestVerificationToken", customer.Token(no), "OrderId", no, "ProductId", product, "Reasion", "Broken", "returnp", "Retrun Product");
            Assert.Equal(before + 1, Figure(head.Get("/AdminHead/OrderManagment"), label));
            Site.Delivered("Order", no);
            Site.As("Admin").Get("/Admin/CompleteReturnAndChangeProduct?OrderNo=" + no + "&ProductPk=" + product + "&UserId=" + customer.Uid + "&OrderPk=" + Db.Scalar("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0", no));
            Assert.Equal(before, Figure(head.Get("/AdminHead/OrderManagment"), label));
        }

        [Fact]
        public void TotalPurchaseRecordFiltersByDayByMonthOrNotAtAll()
        {
            int sup = Supplier(Db.Unique("Dated supplier"));
            string day = Db.Unique("T5MAR"), month = Db.Unique("T20MAR"), other = Db.Unique("T5APR");
            // Payments on 5 March, 20 March and 5 April 2021: day=5&month=3 keeps only the first,
            // an empty day with month=3 keeps both March payments, and all-zero parameters or none
            // at all return every record.
            SupplierPay(sup, day, new DateTime(2021, 3, 5, 10, 0, 0));
            SupplierPay(sup, month, new DateTime(2021, 3, 20, 10, 0, 0));
            SupplierPay(sup, other, new DateTime(2021, 4, 5, 10, 0, 0));
            var head = Site.As("Admin Head");
            string page = head.Get("/AdminHead/TotalPurchaseRecord?day=5&month=3&year=2021");
            Assert.Contains(day, page);
            Assert.DoesNotContain(month, page);
            Assert.DoesNotContain(other, page);
            page = head.Get("/AdminHead/TotalPurchaseRecord?day=&month=3&year=2021");
            Assert.Contains(month, page);
            Assert.DoesNotContain(other, page);
            Assert.Contains(other, head.Get("/AdminHead/TotalPurchaseRecord?day=0&month=0&year=0"));
            Assert.Contains(other, head.Get("/AdminHead/TotalPurchaseRecord"));
        }

        [Fact]
        public void TotalSaleRecordFiltersByDayByMonthOrNotAtAll()
        {
            int user = Customer(Db.Unique("Dated customer"));
            string day = Db.Unique("F5MAR"), month = Db.Unique("F20MAR"), other = Db.Unique("F5APR");
            // Same dates and filters as the purchase test, here applied to PaymentMaster funds.
            Fund(user, day, new DateTime(2021, 3, 5, 10, 0, 0));
            Fund(user, month, new DateTime(2021, 3, 20, 10, 0, 0));
            Fund(user, other, new DateTime(2021, 4, 5, 10, 0, 0));
            var head = Site.As("Admin Head");
            string page = head.Get("/AdminHead/TotalSaleRecord?day=5&month=3&year=2021");
            Assert.Contains(day, page);
            Assert.DoesNotContain(month, page);
            Assert.DoesNotContain(other, page);
            page = head.Get("/AdminHead/TotalSaleRecord?day=&month=3&year=2021");
            Assert.Contains(month, page);
            Assert.DoesNotContain(other, page);
            Assert.Contains(other, head.Get("/AdminHead/TotalSaleRecord?day=0&month=0&year=0"));
            Assert.Contains(other, head.Get("/AdminHead/TotalSaleRecord"));
        }

        [Fact]
        public void StockInAndStockOutSplitProductsAtTheMinimumQuantity()
        {
            string below = Db.Unique("Below stevia"), at = Db.Unique("At minimum stevia");
            // Quantities 9 and 10 fall on either side of the minimum: the product at 10 must be
            // listed as in stock and the one at 9 as out of stock.
            Db.Product(below, quantity: 9);
            Db.Product(at, quantity: 10);
            var head = Site.As("Admin Head");
            string stockIn = head.Get("/AdminHead/Stock_In"), stockOut = head.Get("/AdminHead/Stock_Out");
            Assert.Contains(at, stockIn);
            Assert.DoesNotContain(below, stockIn);
            Assert.Contains(below, stockOut);
            Assert.DoesNotContain(at, stockOut);
        }
    }
}
