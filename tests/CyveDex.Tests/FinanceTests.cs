/*
 * Integration tests for the finance and report pages of the admin site. Each test seeds data,
 * either by writing rows directly through Db or by driving customer flows through Site (ordering,
 * delivering, returning). It then reads the pages or JSON answers as a Finance Manager and checks
 * the figures and listings. The helpers insert customers, products, suppliers and supplier orders,
 * and they change dates and bulk invoice prices in the database where no page offers that. Most
 * tests move their records into fixed years from 2041 to 2047 so that month and year filters
 * select them. Both J38 tests take the bulk price off again in a finally block.
 */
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
        /// <summary>
        /// Inserts an active registration directly, with a unique name and a random address under
        /// mail.test. It hands the name back and returns the Db.Insert result, which callers use as
        /// the customer key in PaymentMaster and complaint rows.
        /// </summary>
        static int Customer(out string name)
        {
            name = Db.Unique("Buyer");
            return Db.Insert("INSERT INTO Tbl_Registration (IsActive, Name, Email, uniqId, CreatedDate) VALUES (1, @p0, @p1, 'B1', @p2)", name, Guid.NewGuid().ToString("N") + "@mail.test", DateTime.Now);
        }

        /// <summary>
        /// Creates a product under a unique name. The price defaults to 100, which is where the 118
        /// (100 plus 18%) in the fund test comes from.
        /// </summary>
        static int Stevia(double price = 100) { return Db.Product(Db.Unique("Stevia"), price); }

        /// <summary>Moves a date column of the lines of an order (no page sets a past date).</summary>
        static void Date(string column, int orderNo, DateTime date) { Db.Execute("UPDATE Tbl_Order SET " + column + " = @p0 WHERE OrderNo = @p1", date, orderNo); }

        /// <summary>Prices a delivered bulk invoice (no page does) and moves its receipt date; null takes the price off again.</summary>
        static void Price(int bulk, double? total, double? percentage = null, DateTime? received = null)
        {
            // COALESCE keeps the stored receipt date when received is null. So Price(bulk, null)
            // clears TotalPrice and percentage but leaves the date where the last call put it.
            Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET TotalPrice = @p0, percentage = @p1, recieveDate = COALESCE(@p2, recieveDate) WHERE BulkPk = @p3", total, percentage, received, bulk);
        }

        static int Supplier(out string name)
        {
            name = Db.Unique("Supplier");
            return Db.Insert("INSERT INTO SupplierMaster (isactive, suppliername) VALUES (1, @p0)", name);
        }

        /// <summary>An order to a supplier; returns its Oerder_pk and its order number.</summary>
        static int SupplierOrder(string status, DateTime? received, out int orderNo, string invoice = null, double amount = 0, double tax = 0)
        {
            // The next order number is one above the highest SupOrderNo, or 10000 on an empty
            // table: with 10012 as the maximum, this order gets 10013.
            orderNo = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(SupOrderNo), 9999) + 1 FROM tbl_OrderProduct"));
            // Each call makes its own new supplier through Supplier(out _). Order_date is always
            // now, so the month and year filters below can only be matching on Recieve_date, which
            // stays null for open orders.
            return Db.Insert("INSERT INTO tbl_OrderProduct (IsActive, Supp_fk, SupOrderNo, Invoice, Amount, TaxOfOrder, Status, OrderBY, Order_date, Recieve_date) VALUES (1, @p0, @p1, @p2, @p3, @p4, @p5, 'Admin', @p6, @p7)",
                Supplier(out _), orderNo, invoice, amount, tax, status, DateTime.Now, received);
        }

        /// <summary>
        /// JSON numbers use a dot, so parsing goes through the invariant culture rather than the
        /// machine's.
        /// </summary>
        static double Number(string json) { return double.Parse(json, CultureInfo.InvariantCulture); }

        [Fact]
        public void J38_DashboardAndYearlyFigures()
        {
            // Sets up a purchase of 500 received on 9 March, and two delivered orders at 200 a
            // unit, moved to March (2 units) and April (1 unit). It also adds a delivered bulk
            // invoice of 3 units that is priced only inside the try block.
            var fin = Site.As("Finance Manager");
            int year = 2041, prod = Stevia(200);
            SupplierOrder("Complete", new DateTime(year, 3, 9), out _, "P1", 500);
            var c = Site.Customer();
            int march = c.Order(prod, 2), april = c.Order(prod, 1), bulk = c.BulkOrder(prod, 3);
            Site.Deliver(march);
            Site.Deliver(april);
            Site.DeliverBulk(bulk);
            Date("CompleteOrderDate", march, new DateTime(year, 3, 10));
            Date("CompleteOrderDate", april, new DateTime(year, 4, 10));
            string page = fin.Get("/Admin_Finance/DashBoard");
            // The dashboard's Purchases figure sums Amount over every active supplier order in the
            // database, not just this test's, so the expected text is read from the same table.
            Assert.Contains("Purchases: " + Convert.ToDouble(Db.Scalar("SELECT SUM(Amount) FROM tbl_OrderProduct WHERE IsActive = 1")), page);
            double sales = Convert.ToDouble(Db.Scalar("SELECT SUM(ProductPrice * OrderQuantity) FROM Tbl_Order"));
            // Sales with tax is all order lines plus 18%: with lines summing to 1000, the page
            // shows 1180.
            Assert.Contains("Sales with tax: " + (sales * 18 / 100 + sales) + "<", page);
            Assert.Contains("action=\"/Admin_Finance/GetTaxsAmountByYear\"", page);
            // Only the 500 received on 9 March is expected under month 3.
            Assert.Contains("{\"Amount\":500,\"month\":3}", fin.Post("/Admin_Finance/GetPurchasePaymentDetailsByYear", "year", year));
            try
            {
                Price(bulk, 1000, 5, new DateTime(year, 3, 12));
                string sale = fin.Post("/Admin_Finance/GetSalePaymentDetailsByYear", "year", year);
                // March holds the March order and the priced bulk invoice, both with 18% added:
                // 400 × 1.18 = 472 plus 1000 × 1.18 = 1180 gives 1652. The invoice's own 5 does
                // not enter this figure.
                Assert.Contains("{\"Amount\":1652,\"month\":3}", sale);
                // April has just the single unit: 200 × 1.18 = 236.
                Assert.Contains("{\"Amount\":236,\"month\":4}", sale);
                // Moving the receipt date to May moves the invoice with it, leaving 1180 in month
                // 5.
                Price(bulk, 1000, 5, new DateTime(year, 5, 12));
                Assert.Contains("{\"Amount\":1180,\"month\":5}", fin.Post("/Admin_Finance/GetSalePaymentDetailsByYear", "year", year));
            }
            finally { Price(bulk, null); }
        }

        [Fact]
        public void J38_TaxOfAYearAddsEachOfItsDeliveredOrdersAndInvoicesOwnTax()
        {
            var fin = Site.As("Finance Manager");
            // Tax of a year comes back as a bare JSON number. Checks compare against readings
            // taken beforehand, since other rows may already fall in the same year.
            Func<int, double> tax = y => Number(fin.Post("/Admin_Finance/GetTaxsAmountByYear", "Year", y));
            int year = 2042, now = DateTime.Now.Year;
            double before = tax(year), other = tax(now);
            var c = Site.Customer();
            // One order with two lines (2 units at 200 and 1 unit at 900) plus a bulk invoice of 3
            // units; the 900 line is returned below.
            int returned = Stevia(900), order = c.Order(Stevia(200), 2, returned, 1), bulk = c.BulkOrder(Stevia(), 3);
            Site.Deliver(order);
            Site.DeliverBulk(bulk);
            // The return goes through the customer page, which needs the form token of that order.
            c.Post("/Home/ProductReturn", "__RequestVerificationToken", c.Token(order), "OrderId", order, "ProductId", returned, "Reasion", "Broken", "returnp", "Retrun Product");
            Date("CompleteOrderDate", order, new DateTime(year, 2, 1));
            try
            {
                Price(bulk, 1000, 5, new DateTime(year, 2, 1));
                // The year gains 72 for the order, which is 18% of the 400 left after the return,
                // and 50 for the bulk invoice, which is 5% of its 1000 total. The returned 900
                // line adds nothing.
                Assert.Equal(before + 72 + 50, tax(year), 6);
                // The current year, in which the delivery actually happened, is unchanged because
                // the completion date was moved to 2042.
                Assert.Equal(other, tax(now), 6);
                // Completing the order again as Admin must leave the figure for that year as it
                // was.
                Site.As("Admin").Get("/Admin/CompleteOrder?CompleteOrderNo=" + order);
                Assert.Equal(before + 72 + 50, tax(year), 6);
            }
            finally { Price(bulk, null); }
        }

        [Fact]
        public void J39_PurchasesAndReturns()
        {
            var fin = Site.As("Finance Manager");
            // An open order with no receipt date, which is deleted further down.
            int open = SupplierOrder("Process", null, out _);
            int pk = SupplierOrder("Complete", new DateTime(2042, 4, 10), out int no);
            int product = Db.Product(Db.Unique("Received stevia"));
            // A receipt line of 7 units against the completed order, written directly;
            // purchasePayDetail reports it below.
            Db.Insert("INSERT INTO Tbl_RecieveProdOrderMastre (prodFk, orderFk, recieveQntt, recieveDate, IsActive) VALUES (@p0, @p1, 7, @p2, 1)", product, pk, DateTime.Now);
            // The month filter picks the order by its April 2042 receipt date.
            Assert.Contains("<td>" + no + "</td>", fin.Get("/Admin_Finance/PurchasePayment?day=&month=4&year=2042"));
            // An open order below newer ones is never placed and would take every later supplier order: once checked, it goes.
            Site.As("Inventory Manager").Post("/Inventory/Delete", "orderPk", open);
            Assert.Contains("\"recieveQntt\":7", fin.Post("/Admin_Finance/purchasePayDetail", "orderPK", pk));
            string invoice = Db.Unique("INV");
            // SaveInvoiceDoc stores the invoice, amount, tax and upload. The stored path is
            // resolved against the folder above the database file's directory.
            Assert.Contains("Record Update", fin.PostFiles("/Admin_Finance/SaveInvoiceDoc", "Invoice", invoice, "Amounts", 1200, "Taxs", 12, "OrderPk", pk, "Docs", new byte[] { 1, 2, 3 }));
            Assert.Equal(invoice, Db.Scalar("SELECT Invoice FROM tbl_OrderProduct WHERE Oerder_pk = @p0", pk));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(Db.File), "..", Db.Scalar("SELECT InvoiceDoc FROM tbl_OrderProduct WHERE Oerder_pk = @p0", pk).ToString().TrimStart('/'))));
            fin.PostFiles("/Admin_Finance/SaveInvoiceDoc", "Invoice", invoice, "Amounts", 1200, "Taxs", 12, "OrderPk", pk, "Docs", ("invoice.txt", new byte[] { 1 }));
            // A second upload named invoice.txt still leaves a stored path ending in .png, so the
            // stored name does not take the uploaded extension.
            Assert.EndsWith(".png", Db.Scalar("SELECT InvoiceDoc FROM tbl_OrderProduct WHERE Oerder_pk = @p0", pk).ToString());
            // A year alone is no filter of these pages: they list nothing rather than an empty month.
            Assert.DoesNotContain("<table", fin.Get("/Admin_Finance/PurchasePayment?day=&month=&year=2042"));

            var c = Site.Customer();
            string name = Db.Unique("Returned stevia");
            // A two-line order: the named product (1 unit) is returned later, while a default
            // stevia (2 units) stays.
            int returned = Db.Product(name), order = c.Order(returned, 1, Stevia(), 2);
            Site.Deliver(order);
            // PurchaseRecieved shows the order in exactly one row, even though it has two lines.
            Assert.Single(Regex.Matches(fin.Get("/Admin_Finance/PurchaseRecieved"), "<tr><td>" + order + "</td>").Cast<Match>());
            c.Post("/Home/ProductReturn", "__RequestVerificationToken", c.Token(order), "OrderId", order, "ProductId", returned, "Reasion", "Broken", "returnp", "Retrun Product");
            // ReturnDate is moved to 12 April 2042 so that the month filters of both return pages
            // find the returned product by its name.
            Date("ReturnDate", order, new DateTime(2042, 4, 12));
            Assert.Contains(name, fin.Get("/Admin_Finance/PurchaseReturn?Year=2042&Month=4"));
            Assert.Contains(name, fin.Get("/Admin_Finance/SaleReturn?Year=2042&Month=4"));
        }

        [Fact]
        public void J40_PaymentsOfCustomersAndDistributors()
        {
            var fin = Site.As("Finance Manager");
            // A fresh session registers a new customer through the site, so its address is known
            // for the checks on the fund pages.
            var c = new Site();
            string email = c.NewCustomer();
            int user = c.Uid, order = c.Order(Stevia(), 1);
            Site.Deliver(order);
            // The delivered order puts this customer's address on the AddFund list.
            Assert.Contains(email, fin.Get("/Admin_Finance/AddFund"));
            // 118 is the order's 100 plus 18%. The cheque number carries the order number, so the
            // checks below find this payment alone.
            string answer = fin.Post("/Admin_Finance/SaveAddFund", "order_no", order, "cust_FK", user, "DistFk", 0, "fund_type", "By Cheque", "PayMode", "Full",
                "transactid", "", "chequeno", "CHQ-" + order, "amount", 118, "amountfigure", "one hundred eighteen", "transferdate", "2041-05-06");
            Assert.Contains("successfully added", answer);
            Assert.Contains("CHQ-" + order, fin.Get("/Admin_Finance/AddFund"));
            Assert.Contains("\"order_no\":" + order, fin.Post("/Admin_Finance/PaymentDetail", "UserId", user));
            string detail = fin.Get("/Admin_Finance/BulkOrderUserPayDetail?UserId=" + user);
            Assert.Contains(email, detail);
            Assert.Contains("CHQ-" + order, detail);
        }

        [Fact]
        public void J40_AddFundRefusesAPaidOrderNumberAndOneThatExistsNowhere()
        {
            var fin = Site.As("Finance Manager");
            var c = Site.Customer();
            int user = c.Uid, order = c.Order(Stevia(), 1);
            // The same fields are posted twice: the first is stored and the second is refused for
            // the repeated order number. The order is never delivered, yet the first fund is
            // accepted.
            object[] fund = { "order_no", order, "cust_FK", user, "DistFk", 0, "fund_type", "Cash", "amount", 100, "transferdate", "2041-05-06" };
            Assert.Contains("successfully added", fin.Post("/Admin_Finance/SaveAddFund", fund));
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SaveAddFund", fund));
            // An order number 500000 above a real one is expected to match no order.
            fund[1] = order + 500000;
            Assert.Contains("Does Not Exist", fin.Post("/Admin_Finance/SaveAddFund", fund));
        }

        [Fact]
        public void J41_PurchaseAndSaleExpenses()
        {
            var fin = Site.As("Finance Manager");
            var c = Site.Customer();
            // A delivered two-line order (100 and 60) that both expense kinds refer to by its
            // number.
            int user = c.Uid, order = c.Order(Stevia(), 1, Stevia(60), 1);
            Site.Deliver(order);
            string remark = Db.Unique("Freight");
            // A pk of 0 creates a new record. The remark is unique, so the row can be found again
            // by it.
            Assert.Contains("Saved", fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 40, "ExpenseType", "Freight", "Remark", remark));
            Assert.Contains(remark, fin.Get("/Admin_Finance/PurchaseExpense"));
            int pe = Convert.ToInt32(Db.Scalar("SELECT PurchaseExpensePk FROM Tbl_PurchaseExpenses WHERE Remark = @p0", remark));
            Assert.Contains(remark, fin.Post("/Admin_Finance/PurchaseExpense", "pk", pe));
            // Delete picks the table by the field name it receives: purchaseExpense here,
            // SaleExpsense for sale expenses below.
            Assert.Contains("Deleted", fin.Post("/Admin_Finance/Delete", "purchaseExpense", pe));
            Assert.DoesNotContain(remark, fin.Get("/Admin_Finance/PurchaseExpense"));

            // The same remark is reused, but it sits in a different table, so each lookup by
            // remark finds one row.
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
            var c = Site.Customer();
            int user = c.Uid, order = c.Order(Stevia(), 1);
            string remark = Db.Unique("Expense");
            fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 40, "Remark", remark);
            // A second purchase expense for the same order with pk 0 is refused, while posting
            // with the existing pk changes the amount from 40 to 45.
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", 0, "orderNo", order, "ExAmount", 41));
            int pe = Convert.ToInt32(Db.Scalar("SELECT PurchaseExpensePk FROM Tbl_PurchaseExpenses WHERE Remark = @p0", remark));
            fin.Post("/Admin_Finance/SavePurchaseExpense", "PurchaseExpensePk", pe, "orderNo", order, "ExAmount", 45, "Remark", remark);
            Assert.Equal(45.0, Convert.ToDouble(Db.Scalar("SELECT ExAmount FROM Tbl_PurchaseExpenses WHERE PurchaseExpensePk = @p0", pe)));

            fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", 0, "OrderNos", order, "customerFk", user, "ExAmounts", 20, "Remark", remark);
            // Sale expenses follow the same rule: 20 becomes 22 by pk, and the order keeps a
            // single row.
            Assert.Contains("Already Exist", fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", 0, "OrderNos", order, "customerFk", user, "ExAmounts", 21));
            int se = Convert.ToInt32(Db.Scalar("SELECT SaleExPk FROM Tbl_SaleExpenses WHERE Remark = @p0", remark));
            Assert.Contains("Updated", fin.Post("/Admin_Finance/SaveSaleExpense", "SaleExPk", se, "OrderNos", order, "customerFk", user, "ExAmounts", 22, "Remark", remark));
            Assert.Equal(22.0, Convert.ToDouble(Db.Scalar("SELECT ExAmounts FROM Tbl_SaleExpenses WHERE SaleExPk = @p0", se)));
            // COUNT comes back as a long, hence 1L.
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Tbl_SaleExpenses WHERE OrderNos = @p0", order));
        }

        [Fact]
        public void J42_SupplierPaymentsAndRecords()
        {
            var fin = Site.As("Finance Manager");
            int sup = Supplier(out string supplier);
            Assert.Contains(supplier, fin.Get("/Admin_Finance/PaidToSupplier"));
            string first = Db.Unique("First payment"), second = Db.Unique("Second payment");
            // Two payments go to one supplier. The first is moved back one day so that the pages
            // showing only today's payments can be told apart from those showing all of them.
            Assert.Contains("Record Added", fin.Post("/Admin_Finance/SavePaidSuppAmount", "amn", 300, "supfk", sup, "Desc", first, "payMode", "Cash"));
            Db.Execute("UPDATE Tbl_SuppliearPaidMaster SET PayDate = @p0 WHERE Desription = @p1", DateTime.Now.AddDays(-1), first);
            fin.Post("/Admin_Finance/SavePaidSuppAmount", "amn", 200, "supfk", sup, "Desc", second, "payMode", "Cash");
            Assert.Contains(first, fin.Get("/Admin_Finance/PaidToSupplier"));
            // SuplierPaidRecord lists the new payment but not the day-old one.
            string record = fin.Get("/Admin_Finance/SuplierPaidRecord");
            Assert.Contains(second, record);
            Assert.DoesNotContain(first, record);
            // totalPaidToSupplier lists both payments of the supplier.
            string total = fin.Get("/Admin_Finance/totalPaidToSupplier?SupPk=" + sup);
            Assert.Contains(first, total);
            Assert.Contains(second, total);
            var now = DateTime.Now;
            // TotalPurchaseRecord filters by the payment's month and year: the current month shows
            // the new payment, and the same month a year back does not.
            Assert.Contains(second, fin.Get($"/Admin_Finance/TotalPurchaseRecord?day=&month={now.Month}&year={now.Year}"));
            Assert.DoesNotContain(second, fin.Get($"/Admin_Finance/TotalPurchaseRecord?day=&month={now.Month}&year={now.Year - 1}"));

            int user = Customer(out string name);
            // A payment row dated 2 June 2041, found on the sale record through the customer's
            // name.
            Db.Insert("INSERT INTO PaymentMaster (cust_FK, order_no, FundMaster, amount, transferdate) VALUES (@p0, 1, 'Admin', 10, @p1)", user, new DateTime(2041, 6, 2));
            Assert.Contains(name, fin.Get("/Admin_Finance/TotalSaleRecord?day=&month=6&year=2041"));
            Assert.DoesNotContain(name, fin.Get("/Admin_Finance/TotalSaleRecord?day=&month=7&year=2041"));
            // A year with no month yields no table.
            Assert.DoesNotContain("<table", fin.Get("/Admin_Finance/TotalSaleRecord?day=&month=&year=2041"));
        }

        [Fact]
        public void J43_Reports()
        {
            var fin = Site.As("Finance Manager");
            var now = DateTime.Now;
            string product = Db.Unique("Report stevia");
            Db.Product(product);
            // A product created now shows in the product report for the current month and year.
            Assert.Contains(product, fin.Get($"/Admin_Report/Product_Report?Year={now.Year}&Month={now.Month}"));
            Assert.Contains("/Admin_Report/Purchase_Product_Report", fin.Get("/Admin_Report/DashBoard"));
            string invoice = Db.Unique("INV");
            // A completed supplier order received on 3 August 2042, with a unique invoice to find
            // in both purchase reports.
            SupplierOrder("Complete", new DateTime(2042, 8, 3), out _, invoice, 700, 18);
            Assert.Contains(invoice, fin.Get("/Admin_Report/Purchase_Product_Report?Year=2042&Month=8"));
            Assert.Contains(invoice, fin.Get("/Admin_Report/PurchaseFilter?Year=2042&Month=8"));
            // A year without a month shows a prompt for a month instead of the list.
            Assert.Contains("Purchases of a month", fin.Get("/Admin_Report/PurchaseFilter?Year=2042"));
            int order = Site.Customer().Order(Stevia(), 1);
            Site.Deliver(order);
            Assert.Contains("Order Completed", Site.As("Admin").Get("/Admin/CompleteOrder?CompleteOrderNo=" + order));
            // This sale report filters on OrderDate: after the move, the order appears under
            // August 2042 and not September.
            Date("OrderDate", order, new DateTime(2042, 8, 5));
            Assert.Contains("<tr><td>" + order + "</td>", fin.Get("/Admin_Report/SaleProductReport?Year=2042&Month=8"));
            Assert.DoesNotContain("<tr><td>" + order + "</td>", fin.Get("/Admin_Report/SaleProductReport?Year=2042&Month=9"));
            string gone = Db.Unique("Inactive");
            // An inactive bulk invoice marked Delivered must not appear in the sale report.
            Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (IsActive, Status, Invoice, cDate) VALUES (0, 'Delivered', @p0, @p1)", gone, DateTime.Now);
            Assert.DoesNotContain(gone, fin.Get("/Admin_Report/SaleProductReport"));
            int user = Customer(out string name);
            // A pending complaint dated 6 August 2042 puts the customer's name into the sale
            // return report of that month only.
            Db.Insert("INSERT INTO Tbl_Register_Complain_Master (MasterType, userFk, Status, IsAsctive, complainNo, ComplainDate) VALUES ('Admin', @p0, 'Pending', 1, 5, @p1)", user, new DateTime(2042, 8, 6));
            Assert.Contains(name, fin.Get("/Admin_Report/SaleReturnReport?Year=2042&Month=8"));
            Assert.DoesNotContain(name, fin.Get("/Admin_Report/SaleReturnReport?Year=2042&Month=9"));
        }

        [Fact]
        public void J44_Exports()
        {
            var fin = Site.As("Finance Manager");
            string invoice = Db.Unique("INV");
            // Two supplier orders received in May 2043, each for 1000, with TaxOfOrder 18 and 5
            // read as percentages.
            SupplierOrder("Complete", new DateTime(2043, 5, 4), out int no, invoice, 1000, 18);
            SupplierOrder("Complete", new DateTime(2043, 5, 5), out _, "J44", 1000, 5);
            fin.Get("/Admin_Report/Export?Month=5&Year=2043");
            // Export answers with a workbook. Its bytes are opened with ClosedXML, and some cell
            // of the first sheet must hold the invoice.
            using (var book = new XLWorkbook(new MemoryStream(fin.Bytes)))
                Assert.Contains(book.Worksheet(1).CellsUsed(), c => c.GetString() == invoice);
            string purchase = fin.Get("/Admin_Report/ExportExcelOfPurchase?Month=5&Year=2043");
            // The purchase export shows tax as money: 1000 × 18 / 100 = 180.
            Assert.Contains("<td>" + no + "</td><td>" + invoice + "</td><td>1000</td><td>180</td>", purchase);
            Assert.Contains("Amount -2000<", purchase);
            // 2000 plus 180 plus 50 tax gives 2230.
            Assert.Contains("Total Amount With Tax Paid - 2230<", purchase);
            var c = Site.Customer();
            int order = c.Order(Stevia(200), 4);
            Site.Deliver(order);
            // A bulk invoice priced 1000 at 5% and received 7 May 2043; the order of 4 units at
            // 200 is dated 6 May.
            Price(c.BulkOrder(Stevia(), 1), 1000, 5, new DateTime(2043, 5, 7));
            Date("CompleteOrderDate", order, new DateTime(2043, 5, 6));
            string sale = fin.Get("/Admin_Report/ExportExcel?Month=5&Year=2043");
            Assert.Matches("<td>[^<]*2043[^<]*</td><td>" + order + "</td><td>[^<]*</td><td>800</td>", sale);
            // Amount is 800 + 1000 = 1800.
            Assert.Contains("Amount -1800<", sale);
            // The grand total adds 18% to the order and the invoice's own 5%: 944 + 1050 = 1994.
            Assert.Contains("Grand Total - 1994<", sale);
        }

        [Fact]
        public void J38_J44_SignedOutCallersChangeAndSeeNothing()
        {
            var c = Site.Customer();
            int order = c.Order(Stevia(), 1), pk = SupplierOrder("Complete", new DateTime(2047, 1, 2), out _, "Signed", 10);
            int pe = Db.Insert("INSERT INTO Tbl_PurchaseExpenses (IsActive) VALUES (1)"), se = Db.Insert("INSERT INTO Tbl_SaleExpenses (IsActive) VALUES (1)");
            // Builds one string from the active expense counts, the supplier payment count, the
            // fund count and the supplier order's invoice. Any change made by a signed-out call
            // shows up as a different string.
            Func<object> state = () => Db.Scalar("SELECT (SELECT COUNT(*) FROM Tbl_PurchaseExpenses WHERE IsActive = 1) || (SELECT COUNT(*) FROM Tbl_SaleExpenses WHERE IsActive = 1) || '/' || (SELECT COUNT(*) FROM Tbl_SuppliearPaidMaster)"
                + " || '/' || (SELECT COUNT(*) FROM PaymentMaster) || (SELECT Invoice FROM tbl_OrderProduct WHERE Oerder_pk = @p0)", pk);
            object before = state();
            // The placeholders are {0} customer order, {1} customer id, {2} purchase expense pk,
            // {3} sale expense pk and {4} supplier order pk. Each path is posted from a fresh
            // session that has not signed in.
            foreach (string path in new[] { "Finance/SaveAddFund?order_no={0}&cust_FK={1}&fund_type=Cash&amount=1&transferdate=2041-05-06", "Finance/SavePurchaseExpense?orderNo={0}&ExAmount=1",
                "Finance/SaveSaleExpense?OrderNos={0}&customerFk={1}&ExAmounts=1", "Finance/Delete?purchaseExpense={2}", "Finance/Delete?SaleExpsense={3}", "Finance/SavePaidSuppAmount?amn=1&supfk=1",
                "Finance/SaveInvoiceDoc?Invoice=X&Amounts=1&Taxs=1&OrderPk={4}", "Finance/purchasePayDetail?orderPK={4}", "Finance/GetPurchasePaymentDetailsByYear?year=2047",
                "Finance/GetSalePaymentDetailsByYear?year=2047", "Finance/GetTaxsAmountByYear?Year=2047", "Report/ExportExcel?Month=1&Year=2047", "Report/ExportExcelOfPurchase?Month=1&Year=2047", "Report/Export?Month=1&Year=2047" })
                Assert.Matches("Staff sign-in|^\"Something Error", new Site().Post("/Admin_" + string.Format(path, order, c.Uid, pe, se, pk)));
            Assert.Equal(before, state());
        }

        [Fact]
        public void J45_FinancePurchasePaymentFiltersByMonthAndYear()
        {
            // An anonymous request for the page leads to the admin login.
            Assert.Equal("/Home/AdminLogin", Site.Target(new Site().Get("/Finance/Purchase_Payment")));
            var fin = Site.As("Finance Manager");
            Assert.Contains("/Finance/Purchase_Payment", fin.Get("/Finance/Fn_Dashboard"));
            SupplierOrder("Complete", new DateTime(2044, 6, 15), out int june, "J", 10);
            SupplierOrder("Complete", new DateTime(2044, 7, 15), out int july, "J", 10);
            // With date=0 and month 6, only the June order is listed; the July order of the same
            // year stays out.
            string page = fin.Get("/Finance/Purchase_Payment?date=0&month=6&year=2044&filter=filter");
            Assert.Contains("<td>" + june + "</td>", page);
            Assert.DoesNotContain("<td>" + july + "</td>", page);
            // The unselected placeholder text is not a month, and the page sends the caller back
            // to itself.
            Assert.Equal("/Finance/Purchase_Payment", Site.Target(fin.Get("/Finance/Purchase_Payment?month=--+Select+Here+--&year=2044&filter=filter")));
        }
    }
}
