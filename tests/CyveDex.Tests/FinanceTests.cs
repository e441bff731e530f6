using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ClosedXML.Excel;
using Xunit;

namespace CyveDex.Tests
{
    public class FinanceTests
    {
        static int Customer(out string name)
        {
            name = Db.Unique("Buyer");
            return Db.Insert("INSERT INTO Tbl_Registration (IsActive, Name, Email, CreatedDate) VALUES (1, @p0, @p1, @p2)", name, Guid.NewGuid().ToString("N") + "@mail.test", DateTime.Now);
        }

        static int NextOrderNo() { return Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(OrderNo), 999) + 1 FROM Tbl_Order")); }

        /// <summary>One order line; an order of several products has several lines with one OrderNo.</summary>
        static void OrderLine(int orderNo, int user, string status, double price, int quantity, DateTime date, string returnStatus = null)
        {
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, UserFk, ProductFk, OrderStatus, ProductPrice, OrderQuantity, TaxPersent, OrderDate, CompleteOrderDate, ReturnStatus, ReturnDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 18, @p6, @p6, @p7, @p6)",
                orderNo, user, Db.Product(Db.Unique("Stevia")), status, price, quantity, date, returnStatus);
        }

        static int Supplier(out string name)
        {
            name = Db.Unique("Supplier");
            return Db.Insert("INSERT INTO SupplierMaster (isactive, suppliername) VALUES (1, @p0)", name);
        }

        /// <summary>An order to a supplier; returns its Oerder_pk and its order number.</summary>
        static int SupplierOrder(string status, DateTime? received, out int orderNo, string invoice = null, double amount = 0, double tax = 0)
        {
            orderNo = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(SupOrderNo), 9999) + 1 FROM tbl_OrderProduct"));
            return Db.Insert("INSERT INTO tbl_OrderProduct (IsActive, Supp_fk, SupOrderNo, Invoice, Amount, TaxOfOrder, Status, OrderBY, Order_date, Recieve_date) VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, 'Admin', @p6, @p7)",
                Supplier(out _), orderNo, invoice, amount, tax, status, DateTime.Now, received);
        }

        static void BulkInvoice(int user, string status, double total, double percentage, DateTime date)
        {
            Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (IsActive, UserPk, Status, TotalPrice, percentage, OrderNo, Invoice, cDate, recieveDate) VALUES (1, @p0, @p1, @p2, @p3, 1, 'BI', @p4, @p4)", user, status, total, percentage, date);
        }

        static double Number(string json) { return double.Parse(json, CultureInfo.InvariantCulture); }

        [Fact]
        public void J38_DashboardAndYearlyFigures()
        {
            var fin = Site.As("Finance Manager");
            int year = 2041, user = Customer(out _);
            SupplierOrder("Complete", new DateTime(year, 3, 9), out _, "P1", 500);
            OrderLine(NextOrderNo(), user, "Delivered", 100, 2, new DateTime(year, 3, 10));
            string page = fin.Get("/Admin_Finance/DashBoard");
            Assert.Contains("Purchases: " + Convert.ToDouble(Db.Scalar("SELECT SUM(Amount) FROM tbl_OrderProduct WHERE IsActive = 1")), page);
            Assert.Contains("action=\"/Admin_Finance/GetTaxsAmountByYear\"", page);
            Assert.Contains("{\"Amount\":500,\"month\":3}", fin.Post("/Admin_Finance/GetPurchasePaymentDetailsByYear", "year", year));
            Assert.Contains("{\"Amount\":236,\"month\":3}", fin.Post("/Admin_Finance/GetSalePaymentDetailsByYear", "year", year));
        }

        [Fact]
        public void J38_TaxAmountAddsEachDeliveredOrdersAndInvoicesOwnTax()
        {
            var fin = Site.As("Finance Manager");
            double before = Number(fin.Post("/Admin_Finance/GetTaxsAmountByYear", "Year", 2041));
            int user = Customer(out _);
            OrderLine(NextOrderNo(), user, "Delivered", 200, 2, DateTime.Now);
            OrderLine(NextOrderNo(), user, "Pending", 900, 1, DateTime.Now);
            BulkInvoice(user, "Delivered", 1000, 5, DateTime.Now);
            Assert.Equal(before + 72 + 50, Number(fin.Post("/Admin_Finance/GetTaxsAmountByYear", "Year", 2041)), 6);
        }

        [Fact]
        public void J39_PurchasesAndReturns()
        {
            var fin = Site.As("Finance Manager");
            SupplierOrder("Process", null, out _);
            int pk = SupplierOrder("Complete", new DateTime(2042, 4, 10), out int no);
            int product = Db.Product(Db.Unique("Received stevia"));
            Db.Insert("INSERT INTO Tbl_RecieveProdOrderMastre (prodFk, orderFk, recieveQntt, recieveDate, IsActive) VALUES (@p0, @p1, 7, @p2, 1)", product, pk, DateTime.Now);
            Assert.Contains("<td>" + no + "</td>", fin.Get("/Admin_Finance/PurchasePayment?day=&month=4&year=2042"));
            Assert.Contains("\"recieveQntt\":7", fin.Post("/Admin_Finance/purchasePayDetail", "orderPK", pk));
            string invoice = Db.Unique("INV");
            Assert.Contains("Record Update", fin.PostFiles("/Admin_Finance/SaveInvoiceDoc", "Invoice", invoice, "Amounts", 1200, "Taxs", 12, "OrderPk", pk, "Docs", new byte[] { 1, 2, 3 }));
            Assert.Equal(invoice, Db.Scalar("SELECT Invoice FROM tbl_OrderProduct WHERE Oerder_pk = @p0", pk));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(Db.File), "..", Db.Scalar("SELECT InvoiceDoc FROM tbl_OrderProduct WHERE Oerder_pk = @p0", pk).ToString().TrimStart('/'))));

            int user = Customer(out string name), order = NextOrderNo();
            OrderLine(order, user, "Delivered", 100, 1, DateTime.Now);
            OrderLine(order, user, "Delivered", 50, 2, DateTime.Now);
            Assert.Single(Regex.Matches(fin.Get("/Admin_Finance/PurchaseRecieved"), Regex.Escape(name)).Cast<Match>());
            OrderLine(NextOrderNo(), user, "Delivered", 80, 1, new DateTime(2042, 4, 12), "Pending");
            Assert.Contains(name, fin.Get("/Admin_Finance/PurchaseReturn?Year=2042&Month=4"));
            Assert.Contains(name, fin.Get("/Admin_Finance/SaleReturn?Year=2042&Month=4"));
        }

        [Fact]
        public void J40_PaymentsOfCustomersAndDistributors()
        {
            var fin = Site.As("Finance Manager");
            int user = Customer(out string name), order = NextOrderNo();
            OrderLine(order, user, "Delivered", 100, 1, DateTime.Now);
            Assert.Contains(name, fin.Get("/Admin_Finance/AddFund"));
            string answer = fin.Post("/Admin_Finance/SaveAddFund", "order_no", order, "cust_FK", user, "DistFk", 0, "fund_type", "By Cheque", "PayMode", "Full",
                "transactid", "", "chequeno", "CHQ-" + order, "amount", 118, "amountfigure", "one hundred eighteen", "transferdate", "2041-05-06");
            Assert.Contains("successfully added", answer);
            Assert.Contains("CHQ-" + order, fin.Get("/Admin_Finance/AddFund"));
            Assert.Contains("\"order_no\":" + order, fin.Post("/Admin_Finance/PaymentDetail", "UserId", user));
            string detail = fin.Get("/Admin_Finance/BulkOrderUserPayDetail?UserId=" + user);
            Assert.Contains(name, detail);
            Assert.Contains("CHQ-" + order, detail);
        }

        [Fact]
        public void J40_AddFundRefusesAPaidOrderNumberAndOneThatExistsNowhere()
        {
            var fin = Site.As("Finance Manager");
            int user = Customer(out _), order = NextOrderNo();
            OrderLine(order, user, "Delivered", 100, 1, DateTime.Now);
            object[] fund = { "order_no", order, "cust_FK", user, "DistFk", 0, "fund_type", "Cash", "amount", 100, "transferdate", "2041-05-06" };
            Assert.Contains("successfully added", fin.Post("/Admin_Finance/SaveAddFund", fund));
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SaveAddFund", fund));
            fund[1] = order + 500000;
            Assert.Contains("Does Not Exist", fin.Post("/Admin_Finance/SaveAddFund", fund));
        }

        [Fact]
        public void J41_PurchaseAndSaleExpenses()
        {
            var fin = Site.As("Finance Manager");
            int user = Customer(out _), order = NextOrderNo();
            OrderLine(order, user, "Delivered", 100, 1, DateTime.Now);
            OrderLine(order, user, "Delivered", 60, 1, DateTime.Now);
            string remark = Db.Unique("Freight");
            Assert.Contains("Saved", fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 40, "ExpenseType", "Freight", "Remark", remark));
            Assert.Contains(remark, fin.Get("/Admin_Finance/PurchaseExpense"));
            int pe = Convert.ToInt32(Db.Scalar("SELECT PurchaseExpensePk FROM Tbl_PurchaseExpenses WHERE Remark = @p0", remark));
            Assert.Contains(remark, fin.Post("/Admin_Finance/PurchaseExpense", "pk", pe));
            Assert.Contains("Deleted", fin.Post("/Admin_Finance/Delete", "purchaseExpense", pe));
            Assert.DoesNotContain(remark, fin.Get("/Admin_Finance/PurchaseExpense"));

            Assert.Contains("Saved", fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", 0, "OrderNos", order, "customerFk", user, "ExAmounts", 25, "ExpenseType", "Packing", "Remark", remark));
            Assert.Contains(remark, fin.Get("/Admin_Finance/SaleExpense"));
            int se = Convert.ToInt32(Db.Scalar("SELECT SaleExPk FROM Tbl_SaleExpenses WHERE Remark = @p0", remark));
            Assert.Contains(remark, fin.Post("/Admin_Finance/SaleExpense", "pk", se));
            Assert.Contains("Deleted", fin.Post("/Admin_Finance/Delete", "SaleExpsense", se));
            Assert.DoesNotContain(remark, fin.Get("/Admin_Finance/SaleExpense"));
        }

        [Fact]
        public void J41_ExpensesRefuseASecondRecordForAnOrderAndUpdateByPk()
        {
            var fin = Site.As("Finance Manager");
            int user = Customer(out _), order = NextOrderNo();
            OrderLine(order, user, "Delivered", 100, 1, DateTime.Now);
            string remark = Db.Unique("Expense");
            fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 40, "Remark", remark);
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 41));
            int pe = Convert.ToInt32(Db.Scalar("SELECT PurchaseExpensePk FROM Tbl_PurchaseExpenses WHERE Remark = @p0", remark));
            fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", pe, "orderNo", order, "ExAmount", 45, "Remark", remark);
            Assert.Equal(45.0, Convert.ToDouble(Db.Scalar("SELECT ExAmount FROM Tbl_PurchaseExpenses WHERE PurchaseExpensePk = @p0", pe)));

            fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", 0, "OrderNos", order, "customerFk", user, "ExAmounts", 20, "Remark", remark);
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", 0, "OrderNos", order, "customerFk", user, "ExAmounts", 21));
            int se = Convert.ToInt32(Db.Scalar("SELECT SaleExPk FROM Tbl_SaleExpenses WHERE Remark = @p0", remark));
            Assert.Contains("Updated", fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", se, "OrderNos", order, "customerFk", user, "ExAmounts", 22, "Remark", remark));
            Assert.Equal(22.0, Convert.ToDouble(Db.Scalar("SELECT ExAmounts FROM Tbl_SaleExpenses WHERE SaleExPk = @p0", se)));
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Tbl_SaleExpenses WHERE OrderNos = @p0", order));
        }

        [Fact]
        public void J42_SupplierPaymentsAndRecords()
        {
            var fin = Site.As("Finance Manager");
            int sup = Supplier(out string supplier);
            Assert.Contains(supplier, fin.Get("/Admin_Finance/PaidToSupplier"));
            string first = Db.Unique("First payment"), second = Db.Unique("Second payment");
            Assert.Contains("Record Added", fin.Post("/Admin_Finance/SavePaidSuppAmount", "amn", 300, "supfk", sup, "Desc", first, "payMode", "Cash"));
            Db.Execute("UPDATE Tbl_SuppliearPaidMaster SET PayDate = @p0 WHERE Desription = @p1", DateTime.Now.AddDays(-1), first);
            fin.Post("/Admin_Finance/SavePaidSuppAmount", "amn", 200, "supfk", sup, "Desc", second, "payMode", "Cash");
            Assert.Contains(first, fin.Get("/Admin_Finance/PaidToSupplier"));
            string record = fin.Get("/Admin_Finance/SuplierPaidRecord");
            Assert.Contains(second, record);
            Assert.DoesNotContain(first, record);
            string total = fin.Get("/Admin_Finance/totalPaidToSupplier?SupPk=" + sup);
            Assert.Contains(first, total);
            Assert.Contains(second, total);
            var now = DateTime.Now;
            Assert.Contains(second, fin.Get($"/Admin_Finance/TotalPurchaseRecord?day=&month={now.Month}&year={now.Year}"));
            Assert.DoesNotContain(second, fin.Get($"/Admin_Finance/TotalPurchaseRecord?day=&month={now.Month}&year={now.Year - 1}"));

            int user = Customer(out string name);
            Db.Insert("INSERT INTO PaymentMaster (cust_FK, order_no, FundMaster, amount, transferdate) VALUES (@p0, 1, 'Admin', 10, @p1)", user, new DateTime(2041, 6, 2));
            Assert.Contains(name, fin.Get("/Admin_Finance/TotalSaleRecord?day=&month=6&year=2041"));
            Assert.DoesNotContain(name, fin.Get("/Admin_Finance/TotalSaleRecord?day=&month=7&year=2041"));
        }

        [Fact]
        public void J43_Reports()
        {
            var fin = Site.As("Finance Manager");
            var now = DateTime.Now;
            string product = Db.Unique("Report stevia");
            Db.Product(product);
            Assert.Contains(product, fin.Get($"/Admin_Report/Product_Report?Year={now.Year}&Month={now.Month}"));
            Assert.Contains("/Admin_Report/Purchase_Product_Report", fin.Get("/Admin_Report/DashBoard"));
            string invoice = Db.Unique("INV");
            SupplierOrder("Complete", new DateTime(2042, 8, 3), out _, invoice, 700, 18);
            Assert.Contains(invoice, fin.Get("/Admin_Report/Purchase_Product_Report?Year=2042&Month=8"));
            Assert.Contains(invoice, fin.Get("/Admin_Report/PurchaseFilter?Year=2042&Month=8"));
            Assert.Contains("Purchases of a month", fin.Get("/Admin_Report/PurchaseFilter?Year=2042"));
            int user = Customer(out string name);
            OrderLine(NextOrderNo(), user, "Delivered", 90, 1, new DateTime(2042, 8, 5));
            Assert.Contains(name, fin.Get("/Admin_Report/SaleProductReport?Year=2042&Month=8"));
            Db.Insert("INSERT INTO Tbl_Register_Complain_Master (MasterType, userFk, Status, IsAsctive, complainNo, ComplainDate) VALUES ('Admin', @p0, 'Pending', 1, 5, @p1)", user, new DateTime(2042, 8, 6));
            Assert.Contains(name, fin.Get("/Admin_Report/SaleReturnReport?Year=2042&Month=8"));
            Assert.DoesNotContain(name, fin.Get("/Admin_Report/SaleReturnReport?Year=2042&Month=9"));
        }

        [Fact]
        public void J44_Exports()
        {
            var fin = Site.As("Finance Manager");
            string invoice = Db.Unique("INV");
            SupplierOrder("Complete", new DateTime(2043, 5, 4), out _, invoice, 1000, 18);
            fin.Get("/Admin_Report/Export?Month=5&Year=2043");
            using (var book = new XLWorkbook(new MemoryStream(fin.Bytes)))
                Assert.Contains(book.Worksheet(1).CellsUsed(), c => c.GetString() == invoice);
            string purchase = fin.Get("/Admin_Report/ExportExcelOfPurchase?Month=5&Year=2043");
            Assert.Contains(invoice, purchase);
            Assert.Contains("Amount -1000<", purchase);
            Assert.Contains("Total Amount With Tax Paid - 1180<", purchase);
            int user = Customer(out string name);
            OrderLine(NextOrderNo(), user, "Delivered", 300, 1, new DateTime(2043, 5, 6));
            string sale = fin.Get("/Admin_Report/ExportExcel?Month=5&Year=2043");
            Assert.Contains(name, sale);
            Assert.Contains("Amount -300<", sale);
            Assert.Contains("Grand Total - 354<", sale);
        }

        [Fact]
        public void J45_FinancePurchasePaymentFiltersByMonthAndYear()
        {
            Assert.Equal("/Home/AdminLogin", Site.Target(new Site().Get("/Finance/Purchase_Payment")));
            var fin = Site.As("Finance Manager");
            Assert.Contains("/Finance/Purchase_Payment", fin.Get("/Finance/Fn_Dashboard"));
            SupplierOrder("Complete", new DateTime(2044, 6, 15), out int june, "J", 10);
            SupplierOrder("Complete", new DateTime(2044, 7, 15), out int july, "J", 10);
            string page = fin.Get("/Finance/Purchase_Payment?date=0&month=6&year=2044&filter=filter");
            Assert.Contains("<td>" + june + "</td>", page);
            Assert.DoesNotContain("<td>" + july + "</td>", page);
            Assert.Equal("/Finance/Purchase_Payment", Site.Target(fin.Get("/Finance/Purchase_Payment?month=--+Select+Here+--&year=2044&filter=filter")));
        }
    }
}
