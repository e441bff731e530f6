using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace CyveDex.Tests
{
    public class AdminHeadTests
    {
        static readonly DateTime Now = DateTime.Now;

        static int Customer(string name)
        {
            return Db.Insert("INSERT INTO Tbl_Registration (Name, Email, PhoneNo, City, IsActive, CreatedDate) VALUES (@p0, @p1, '9000000000', 'Pune', 1, @p2)", name, name.Replace(" ", "") + "@mail.test", Now);
        }

        static void Order(string status, int product, int user, double price = 100, int quantity = 1)
        {
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, OrderStatus, ProductFk, UserFk, ProductPrice, OrderQuantity, OrderDate, CompleteOrderDate, DeliveryFk, DeliveryDate, IsSeen) VALUES ((SELECT IFNULL(MAX(OrderNo), 1000) + 1 FROM Tbl_Order), @p0, @p1, @p2, @p3, @p4, @p5, @p5, 1, @p5, 0)",
                status, product, user, price, quantity, Now);
        }

        static void Bulk(string status, int user, double total, string invoice = null)
        {
            Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (OrderNo, Invoice, Status, UserPk, TotalPrice, IsActive, isSeen, cDate, DeliveryFk, DeliverDate, recieveDate) VALUES ((SELECT IFNULL(MAX(OrderNo), 1000) + 1 FROM Tbl_BulkInvoiceMaster), @p0, @p1, @p2, @p3, 1, 0, @p4, 1, @p4, @p4)",
                invoice, status, user, total, Now);
        }

        static int Supplier(string name) { return Db.Insert("INSERT INTO SupplierMaster (suppliername, isactive) VALUES (@p0, 1)", name); }

        static void SupplierOrder(int supplier, string invoice, string status, double amount, DateTime? returned = null)
        {
            Db.Insert("INSERT INTO tbl_OrderProduct (Supp_fk, SupOrderNo, Invoice, Amount, Status, OrderBY, IsActive, Order_date, Recieve_date, Return_date) VALUES (@p0, 1, @p1, @p2, @p3, 'Admin', 1, @p4, @p4, @p5)",
                supplier, invoice, amount, status, Now, returned);
        }

        static void SupplierPay(int supplier, string transaction, DateTime date)
        {
            Db.Insert("INSERT INTO Tbl_SuppliearPaidMaster (SuppliearFk, transactioNo, PayMode, Amount, PayDate, IsActive) VALUES (@p0, @p1, 'Online', 250, @p2, 1)", supplier, transaction, date);
        }

        static void Fund(int user, string transaction, DateTime date)
        {
            Db.Insert("INSERT INTO PaymentMaster (cust_FK, order_no, fund_type, PayMode, transactid, FundMaster, amount, transferdate, cdate) VALUES (@p0, 1001, 'Bulk', 'Online', @p1, 'Admin', 400, @p2, @p2)", user, transaction, date);
        }

        static int Complaint(string status, int product, int user, DateTime? closed = null)
        {
            return Db.Insert("INSERT INTO Tbl_Register_Complain_Master (MasterType, userFk, prodfk, Status, IsAsctive, complainNo, ProOrderNO, damageQntt, AllFaults, ComplainDate, DeliverDate, ClosingDate) VALUES ('Admin', @p0, @p1, @p2, 1, 1, 1001, 1, 'Broken seal', @p3, @p4, @p4)",
                user, product, status, Now, closed);
        }

        static int HeadId() { return Convert.ToInt32(Db.Scalar("SELECT AdminIdPk FROM Tbl_AdminLogin WHERE Email = 'head@cyvedex.local'")); }

        static double Figure(string page, string label)
        {
            return double.Parse(Regex.Match(page, Regex.Escape(label) + @"\s*([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void J31_DashboardShowsTheHeadsLowStockAndLeadsToEachDashboard()
        {
            string low = Db.Unique("Low stevia");
            int product = Db.Product(low, quantity: 3);
            Db.Execute("UPDATE Tbl_AvailableProdQntt SET orderMasterFk = @p0 WHERE productFk = @p1", HeadId(), product);
            var head = Site.As("Admin Head");
            string page = head.Get("/AdminHead/DashBoard");
            Assert.Contains(low, page);
            foreach (string dashboard in new[] { "Admin_DashBoard", "OrderManagment", "InventoryDashboard", "ReportDashboard", "FinanceDashboard", "CRMDashboard" })
            {
                Assert.Contains("/AdminHead/" + dashboard, page);
                head.Get("/AdminHead/" + dashboard);
            }
        }

        [Fact]
        public void J32_OrderListsShowEachOrderUnderItsStatus()
        {
            int user = Customer(Db.Unique("Order customer"));
            string pending = Db.Unique("Pending stevia"), delivered = Db.Unique("Delivered stevia"), cancelled = Db.Unique("Cancelled stevia");
            Order("Pending", Db.Product(pending), user);
            Order("Delivered", Db.Product(delivered), user);
            Order("Cancel", Db.Product(cancelled), user);
            var head = Site.As("Admin Head");
            string page = head.Get("/AdminHead/PendingOrderLis");
            Assert.Contains(pending, page);
            Assert.DoesNotContain(delivered, page);
            page = head.Get("/AdminHead/DeliverdList");
            Assert.Contains(delivered, page);
            Assert.DoesNotContain(pending, page);
            page = head.Get("/AdminHead/CancelOrderList");
            Assert.Contains(cancelled, page);
            Assert.DoesNotContain(delivered, page);
            Assert.Contains(delivered, head.Get("/AdminHead/SaleProductReport"));
        }

        [Fact]
        public void J33_ListsShowWhatTheShopHolds()
        {
            string customer = Db.Unique("Listed customer"), distributor = Db.Unique("Listed distributor"), product = Db.Unique("Listed stevia");
            string banner = Db.Unique("Listed banner"), promo = Db.Unique("PROMO"), supplier = Db.Unique("Listed supplier"), delivery = Db.Unique("dm").Replace(" ", "") + "@mail.test";
            int user = Customer(customer);
            Db.Insert("INSERT INTO Tbl_Distributor (nameOfDist, emailOfDist, IsActive) VALUES (@p0, 'd@mail.test', 1)", distributor);
            Db.Product(product);
            Db.Insert("INSERT INTO Tbl_Banner (Title, Description, IsActive, BannerActive, CreatedDate) VALUES (@p0, 'Sale', 1, 1, @p1)", banner, Now);
            Db.Insert("INSERT INTO Tbl_PromoCode (PromoName, PromoPrice, IsActive, CreatedDate) VALUES (@p0, 20, 1, @p1)", promo, Now);
            Db.Insert("INSERT INTO Tbl_DeliveryManMaster (delEmail, delpass, IsActive) VALUES (@p0, 'pw', 1)", delivery);
            Supplier(supplier);
            Bulk("Pending", user, 900, Db.Unique("INV"));
            var head = Site.As("Admin Head");
            string users = head.Get("/AdminHead/RegisterUserList");
            Assert.Contains(customer, users);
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
            string supplier = Db.Unique("Paid supplier"), customer = Db.Unique("Paying customer");
            string purchase = Db.Unique("PINV"), payment = Db.Unique("SPAY"), fund = Db.Unique("FUND"), invoice = Db.Unique("BINV");
            int sup = Supplier(supplier), user = Customer(customer);
            SupplierOrder(sup, purchase, " Recieved", 700);
            Order("Delivered", Db.Product(Db.Unique("Sold stevia")), user);
            SupplierPay(sup, payment, Now);
            Fund(user, fund, Now);
            Bulk("Delivered", user, 1200, invoice);
            var head = Site.As("Admin Head");
            Assert.Contains(purchase, head.Get("/AdminHead/purchaseList"));
            string sales = head.Get("/AdminHead/SaleList");
            Assert.Contains(fund, sales);
            Assert.Contains("/AdminHead/BulkOrderUserPayDetail?UserId=" + user, sales);
            string detail = head.Get("/AdminHead/BulkOrderUserPayDetail?UserId=" + user);
            Assert.Contains(invoice, detail);
            Assert.Contains(fund, detail);
            Assert.Contains(payment, head.Get("/AdminHead/TotalPurchaseRecord"));
            Assert.Contains(fund, head.Get("/AdminHead/TotalSaleRecord"));
            Assert.Contains("/AdminHead/totalPaidToSupplier?SupPk=" + sup, head.Get("/AdminHead/PaidPayToSupplierList"));
            string paid = head.Get("/AdminHead/totalPaidToSupplier?SupPk=" + sup);
            Assert.Contains(payment, paid);
            Assert.Contains(purchase, paid);
            Assert.Contains("\"month\":" + Now.Month, head.Post("/AdminHead/GetPurchasePaymentDetailsByYear", "year", Now.Year));
            Assert.Contains("\"month\":" + Now.Month, head.Post("/AdminHead/GetSalePaymentDetailsByYear", "year", Now.Year));
        }

        [Fact]
        public void J35_StockAndReportPagesShowReceiptsReturnsAndDispatches()
        {
            string supplier = Db.Unique("Stock supplier"), received = Db.Unique("RINV"), returned = Db.Unique("RETINV"), dispatched = Db.Unique("Dispatched stevia");
            int sup = Supplier(supplier), user = Customer(Db.Unique("Stock customer"));
            SupplierOrder(sup, received, " Recieved", 500);
            SupplierOrder(sup, returned, "Half Recieve", 300, Now);
            int product = Db.Product(dispatched);
            Order("Delivered", product, user);
            Complaint("Pending", product, user);
            var head = Site.As("Admin Head");
            Assert.Contains(received, head.Get("/AdminHead/RecieveOrder"));
            string returns = head.Get("/AdminHead/ReturnProductList");
            Assert.Contains(returned, returns);
            Assert.DoesNotContain(received, returns);
            Assert.Contains(received, head.Get("/AdminHead/Purchase_Product_Report"));
            Assert.Contains(dispatched, head.Get("/AdminHead/ManageInventory"));
            Assert.Contains(dispatched, head.Get("/AdminHead/SaleReturnReport"));
            Assert.Contains("/AdminHead/SaleReturnReport", head.Get("/AdminHead/Return_Product_Report"));
        }

        [Fact]
        public void J36_ComplaintListsSplitPendingFromDelivered()
        {
            int user = Customer(Db.Unique("Complaining customer"));
            string open = Db.Unique("Open stevia"), closed = Db.Unique("Closed stevia");
            Complaint("Pending", Db.Product(open), user);
            Complaint("Close", Db.Product(closed), user, Now);
            var head = Site.As("Admin Head");
            string all = head.Get("/AdminHead/All_Complain_List");
            Assert.Contains(open, all);
            Assert.Contains(closed, all);
            string pending = head.Get("/AdminHead/PendinComplaim_List");
            Assert.Contains(open, pending);
            Assert.DoesNotContain(closed, pending);
            string done = head.Get("/AdminHead/DeliverComplaim_List");
            Assert.Contains(closed, done);
            Assert.DoesNotContain(open, done);
        }

        [Fact]
        public void J37_TheDashboardsFormChangesThePassword()
        {
            string email = Db.Unique("head").Replace(" ", "") + "@mail.test";
            int pk = Db.Insert("INSERT INTO Tbl_AdminLogin (Name, Email, Password, AdminType, IsActive) VALUES ('Second head', @p0, 'old1', 'Admin Head', 1)", email);
            var head = new Site();
            head.Post("/Home/AdminLogin", "UserId", email, "Password", "old1", "user", "Admin Head");
            Assert.Contains("name=\"pk\" value=\"" + pk + "\"", head.Get("/AdminHead/DashBoard"));
            Assert.Equal("/Home/AdminLogin", Site.Target(head.Post("/AdminHead/ChangePassword", "pk", pk, "Email", email, "nPasswd", "new1")));
            Assert.Equal("/AdminHead/DashBoard", Site.Target(new Site().Post("/Home/AdminLogin", "UserId", email, "Password", "new1", "user", "Admin Head")));
            Assert.Equal("/Home/AdminLogin", Site.Target(new Site().Post("/Home/AdminLogin", "UserId", email, "Password", "old1", "user", "Admin Head")));
        }

        [Fact]
        public void FinanceDashboardTotalsDeliveredSalesPlus18PercentTaxAndActivePurchases()
        {
            int user = Customer(Db.Unique("Finance customer")), product = Db.Product(Db.Unique("Finance stevia"));
            Order("Pending", product, user);
            Bulk("Delivered", user, 100);
            SupplierOrder(Supplier(Db.Unique("Finance supplier")), null, "Pending", 10);
            var head = Site.As("Admin Head");
            string before = head.Get("/AdminHead/FinanceDashboard");
            Order("Pending", product, user, 100, 2);
            Bulk("Delivered", user, 300);
            Bulk("Pending", user, 1000);
            SupplierOrder(Supplier(Db.Unique("Finance supplier")), null, "Pending", 50);
            string after = head.Get("/AdminHead/FinanceDashboard");
            Assert.Equal(590, Figure(after, "Sales with 18% tax:") - Figure(before, "Sales with 18% tax:"), 6);
            Assert.Equal(50, Figure(after, "Purchases:") - Figure(before, "Purchases:"), 6);
        }

        [Fact]
        public void TotalPurchaseRecordFiltersByDayByMonthOrNotAtAll()
        {
            int sup = Supplier(Db.Unique("Dated supplier"));
            string day = Db.Unique("T5MAR"), month = Db.Unique("T20MAR"), other = Db.Unique("T5APR");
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
