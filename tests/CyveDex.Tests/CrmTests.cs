/*
 * Tests the CRM manager area: the fault list, lookups that lead from a customer to an order and
 * product, complaints on normal and bulk orders, assignment to a delivery man, forwarding, closing
 * by OTP, deletion, and refusals for signed-out calls. The helpers insert customers, orders and
 * bulk invoices directly. Complain then goes through the CRM form and returns the newest complaint
 * key for that customer. Order numbers split the two order kinds: Order numbers start at 1000,
 * BulkOrder takes numbers below 1000, and Complain sends numbers under 1000 as "Bulk Order".
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace CyveDex.Tests
{
    public class CrmTests
    {
        /// <summary>
        /// Each customer gets a unique GUID email. The phone number is fixed and no city is given.
        /// </summary>
        static int Customer(string name)
        {
            return Db.Insert("INSERT INTO Tbl_Registration (Name, Email, PhoneNo, uniqId, IsActive, CreatedDate) VALUES (@p0, @p1, '9000000001', 'CRM1', 1, @p2)",
                name, Guid.NewGuid().ToString("N") + "@mail.test", DateTime.Now);
        }

        static int Order(int user, int product)
        {
            // The next order number, or 1000 on an empty table. Each order is one Complete row of
            // 2 units at price 100.
            int no = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(OrderNo), 999) + 1 FROM Tbl_Order"));
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, UserFk, ProductFk, OrderQuantity, ProductPrice, OrderStatus, OrderDate) VALUES (@p0, @p1, @p2, 2, 100, 'Complete', @p3)", no, user, product, DateTime.Now);
            return no;
        }

        static int BulkOrder(int user, int product, out int bulkPk)
        {
            // Counts only bulk numbers below 1000, starting at 1. For example, existing numbers 1,
            // 2 and 7 give 8.
            int no = Convert.ToInt32(Db.Scalar("SELECT COALESCE(MAX(OrderNo), 0) + 1 FROM Tbl_BulkInvoiceMaster WHERE OrderNo < 1000"));
            bulkPk = Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (UserPk, OrderNo, IsActive, Status, cDate) VALUES (@p0, @p1, 1, 'Complete', @p2)", user, no, DateTime.Now);
            // One bulk line of 20 units for the product.
            Db.Insert("INSERT INTO Tbl_BulkProductMaster (prodFk, bulkFk, isaCative, userFk, orderQntt, cdate) VALUES (@p0, @p1, 1, @p2, 20, @p3)", product, bulkPk, user, DateTime.Now);
            return no;
        }

        /// <summary>
        /// Sending the fault field twice submits two ticked faults. The newest key is found with
        /// MAX, so this assumes keys grow with each insert.
        /// </summary>
        static int Complain(Site crm, int user, int orderNo, int product, int quantity = 1)
        {
            Assert.Contains("Record Added", crm.Post("/Admin_CRM/SaveComplain", "userfk", user, "ordertype", orderNo < 1000 ? "Bulk Order" : "Non-Bulk Order",
                "orderNo", orderNo, "prodFk", product, "dQntt", quantity, "fault", "Leaking", "fault", "Torn seal", "desc", "Arrived damaged"));
            return Convert.ToInt32(Db.Scalar("SELECT MAX(Complain_Pk) FROM Tbl_Register_Complain_Master WHERE userFk = @p0", user));
        }

        /// <summary>
        /// The column name is spliced into the SQL text, so callers pass literal column names. Only
        /// the key is bound as a parameter.
        /// </summary>
        static object Column(string column, int complaint)
        {
            return Db.Scalar("SELECT " + column + " FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0", complaint);
        }

        [Fact]
        public void J54_DashboardLinksEveryCrmPageAndAnAddedFaultIsListedAndOffered()
        {
            var crm = Site.As("CRM Manager");
            string dashboard = crm.Get("/Admin_CRM/DashBoard");
            // The dashboard must link each page, and each page is also fetched once.
            foreach (var page in new[] { "Add_Fualt", "Register_Complain", "All_Complain_List", "PendinComplaim_List", "Pendingmore48Hour", "DeliverComplaim_List", "ClosedComplainList" })
            {
                Assert.Contains("/Admin_CRM/" + page, dashboard);
                crm.Get("/Admin_CRM/" + page);
            }
            string fault = Db.Unique("Cracked lid");
            Assert.Contains("action=\"/Admin_CRM/SaveFault\"", crm.Get("/Admin_CRM/Add_Fualt"));
            // A new fault must then be listed on the fault page and offered as an option value in
            // the complaint form.
            Assert.Contains("Record Added", crm.Post("/Admin_CRM/SaveFault", "faultDes", fault));
            Assert.Contains(fault, crm.Get("/Admin_CRM/Add_Fualt"));
            Assert.Contains("value=\"" + fault + "\"", crm.Get("/Admin_CRM/Register_Complain"));
        }

        [Fact]
        public void J55_RegisterAComplaintOnAnOrderFoundThroughTheCustomer()
        {
            var crm = Site.As("CRM Manager");
            string name = Db.Unique("Customer"), product = Db.Unique("Stevia drops");
            int user = Customer(name), prod = Db.Product(product), orderNo = Order(user, prod);
            Assert.Contains(name, crm.Get("/Admin_CRM/Register_Complain"));
            // The lookup chain goes from customer to order numbers, then to products in an order,
            // then to product detail. Each step's answer must contain the next key.
            Assert.Contains(name, crm.Post("/Admin_CRM/SearchUser", "pk", user));
            Assert.Contains("\"OrderNo\":" + orderNo, crm.Post("/Admin_CRM/FindOrderNoAccordingUser", "pk", user));
            Assert.Contains("\"OrderNo\":" + orderNo, crm.Post("/Admin_CRM/FinDRegisterComplains_OrderNO", "userfk", user, "order", "Non-Bulk Order"));
            Assert.Contains(product, crm.Post("/Admin_CRM/FinDRegisterComplains_Products", "userfk", user, "order", "Non-Bulk Order", "orderNo", orderNo));
            Assert.Contains(product, crm.Post("/Admin_CRM/FinDRegisterComplains_Product_Detail", "userfk", user, "order", "Non-Bulk Order", "orderNo", orderNo, "prodFk", prod));
            int pk = Complain(crm, user, orderNo, prod);
            // The ticked faults are stored joined with a space before each one, so the two faults
            // read " Leaking Torn seal".
            Assert.Equal(" Leaking Torn seal", Column("AllFaults", pk));
            Assert.Equal("Pending", Column("Status", pk));
            Assert.Contains("Arrived damaged", crm.Post("/Admin_CRM/Get_Complain_Record", "userFk", user, "prodFk", prod));
            // A customer with no complaints gets "Record Not Found".
            Assert.Contains("Record Not Found", crm.Post("/Admin_CRM/Get_Complain_Record", "userFk", Customer(Db.Unique("Customer")), "prodFk", prod));
            // A complaint with no fault ticked is still accepted.
            Assert.Contains("Record Added", crm.Post("/Admin_CRM/SaveComplain", "userfk", user, "ordertype", "Non-Bulk Order", "orderNo", orderNo, "prodFk", prod, "dQntt", 1, "desc", "No fault ticked"));
            Assert.Contains(product, crm.Get("/Admin_CRM/PendinComplaim_List"));
        }

        [Fact]
        public void SearchUserByTextSkipsCustomersWithoutAPhone()
        {
            // A sign-up with no phone. The search for the second customer must still return that
            // customer's email in the JSON.
            new Site().Post("/Home/LoginAndSignUp", "Name", "Ravi", "mName", "Kumar", "lName", "Das", "Email", Guid.NewGuid().ToString("N") + "@mail.test", "Password", "pw1", "City", "Pune");
            string email = new Site().NewCustomer();
            Assert.Contains("\"Email\":\"" + email + "\"", Site.As("CRM Manager").Post("/Admin_CRM/SearchUser", "search", email));
        }

        [Fact]
        public void J56_AssignForwardCloseAndDeleteAComplaintFromItsLists()
        {
            var crm = Site.As("CRM Manager");
            string product = Db.Unique("Stevia powder");
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(product);
            int pk = Complain(crm, user, Order(user, prod), prod);
            Assert.Contains("DeleteComplain?pk=" + pk, crm.Get("/Admin_CRM/PendinComplaim_List"));
            // Assigning the complaint must store the delivery man's key on it.
            Assert.Contains("Assigned", crm.Post("/Admin_CRM/AddDeliveryMan", "comPk", pk, "delPk", Site.DeliveryMan, "delDate", "2030-01-15"));
            Assert.Equal(Site.DeliveryMan, Convert.ToInt32(Column("DeliverUserFk", pk)));
            Assert.Equal("/Admin_CRM/PendinComplaim_List", Site.Target(crm.Get("/Admin_CRM/ForwardDistributor?pk=" + pk)));
            Assert.True(Convert.ToBoolean(Column("IsForward", pk)));
            // Reads the dashboard's count of complaints from before today.
            Func<int> earlier = () => int.Parse(Regex.Match(crm.Get("/Admin_CRM/DashBoard"), @"before today: (\d+)").Groups[1].Value);
            int count = earlier();
            // Moving the complaint back a month must raise that count by one and put it in the
            // over-48-hour list.
            Db.Execute("UPDATE Tbl_Register_Complain_Master SET ComplainDate = @p0 WHERE Complain_Pk = @p1", DateTime.Now.AddMonths(-1), pk);
            Assert.Equal(count + 1, earlier());
            Assert.Contains(product, crm.Get("/Admin_CRM/Pendingmore48Hour"));
            Assert.DoesNotContain(product, crm.Get("/Admin_CRM/DeliverComplaim_List"));
            // Site.Delivered on the complaint moves it into the delivered list.
            Site.Delivered("comPk", pk);
            Assert.Contains(product, crm.Get("/Admin_CRM/DeliverComplaim_List"));
            // Closing needs the OTP stored on the complaint.
            Assert.Contains("Closed", crm.Post("/Admin_CRM/Close_Complain", "compk", pk, "OTP", Column("OtpOfOrder", pk)));
            Site.Delivered("comPk", pk);
            Assert.Equal("Close", Column("Status", pk));
            Assert.Contains(product, crm.Get("/Admin_CRM/ClosedComplainList"));
            // Deletion redirects to the pending list, and the complaint must then be gone from the
            // full list.
            Assert.Equal("/Admin_CRM/PendinComplaim_List", Site.Target(crm.Get("/Admin_CRM/DeleteComplain?pk=" + pk)));
            Assert.DoesNotContain(product, crm.Get("/Admin_CRM/All_Complain_List"));
            Assert.Equal("/Home/AdminLogin", Site.Target(crm.Get("/Admin_CRM/Logout")));
            Assert.DoesNotContain("CRM dashboard", crm.TryGet("/Admin_CRM/DashBoard"));
        }

        [Fact]
        public void SignedOutCallsOfTheCrmActionsChangeNothing()
        {
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(Db.Unique("Stevia")), orderNo = Order(user, prod), pk = Complain(Site.As("CRM Manager"), user, orderNo, prod);
            string fault = Db.Unique("Fault"), signIn = "name=\"UserId\"";
            var anonymous = new Site();
            // Each write answers with the sign-in page, shown by "Login" or the UserId field.
            Assert.Contains("Login", anonymous.Post("/Admin_CRM/SaveFault", "faultDes", fault));
            Assert.Contains("Login", anonymous.Post("/Admin_CRM/AddDeliveryMan", "comPk", pk, "delPk", Site.DeliveryMan, "delDate", "2030-01-15"));
            Assert.Contains("Login", anonymous.Post("/Admin_CRM/AddDeliveryMan", "Order", orderNo, "delPk", Site.DeliveryMan, "delDate", "2030-01-15"));
            Assert.Contains(signIn, anonymous.Get("/Admin_CRM/ForwardDistributor?pk=" + pk));
            Assert.Contains(signIn, anonymous.Get("/Admin_CRM/DeleteComplain?pk=" + pk));
            // Each lookup is sent as a GET with the customer key added at the end.
            foreach (var lookup in new[] { "FindOrderNoAccordingUser?pk=", "FinDRegisterComplains_OrderNO?order=Non-Bulk Order&userfk=", "FinDRegisterComplains_Products?orderNo=" + orderNo + "&userfk=", "FinDRegisterComplains_Product_Detail?orderNo=" + orderNo + "&prodFk=" + prod + "&userfk=" })
                Assert.Contains("Login", anonymous.Get("/Admin_CRM/" + lookup + user));
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM Tbl_Add_Fault WHERE faultDes = @p0", fault));
            // The complaint must still be active, unforwarded and unassigned. IS NOT 1 accepts
            // both 0 and NULL.
            Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0 AND IsAsctive = 1 AND IsForward IS NOT 1 AND DeliverUserFk IS NULL", pk));
            // The order must still have no delivery man.
            Assert.Equal(DBNull.Value, Db.Scalar("SELECT DeliveryFk FROM Tbl_Order WHERE OrderNo = @p0", orderNo));
        }

        [Fact]
        public void ComplaintNumbersCountUpFromOne()
        {
            var crm = Site.As("CRM Manager");
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(Db.Unique("Stevia")), orderNo = Order(user, prod);
            object max = Db.Scalar("SELECT MAX(complainNo) FROM Tbl_Register_Complain_Master");
            // With no complaints yet, MAX returns DBNull and the count starts from 0, so the first
            // number is 1.
            int last = max is DBNull ? 0 : Convert.ToInt32(max);
            Assert.Equal(last + 1, Convert.ToInt32(Column("complainNo", Complain(crm, user, orderNo, prod))));
            Assert.Equal(last + 2, Convert.ToInt32(Column("complainNo", Complain(crm, user, orderNo, prod))));
        }

        [Fact]
        public void AComplaintOnABulkOrderRecordsTheReturnedQuantity()
        {
            var crm = Site.As("CRM Manager");
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(Db.Unique("Stevia")), bulkPk;
            Complain(crm, user, Order(user, prod), prod);
            // A complaint on a normal order writes no returned-quantity row.
            Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM Tbl_ReturnBulkProductQuantity WHERE userfk = @p0", user));
            Complain(crm, user, BulkOrder(user, prod, out bulkPk), prod, 3);
            // A complaint with quantity 3 on a bulk order writes 3 for that bulk key and product.
            Assert.Equal(3, Convert.ToInt32(Db.Scalar("SELECT retquantities FROM Tbl_ReturnBulkProductQuantity WHERE userfk = @p0 AND bulkFk = @p1 AND productfk = @p2", user, bulkPk, prod)));
        }

        [Fact]
        public void CloseComplainNeedsTheComplaintsOtp()
        {
            var crm = Site.As("CRM Manager");
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(Db.Unique("Stevia"));
            int pk = Complain(crm, user, Order(user, prod), prod);
            // A wrong OTP answers "Error" and leaves the status Pending.
            Assert.Contains("Error", crm.Post("/Admin_CRM/Close_Complain", "compk", pk, "OTP", "000000"));
            Assert.Equal("Pending", Column("Status", pk));
            Assert.Contains("Closed", crm.Post("/Admin_CRM/Close_Complain", "compk", pk, "OTP", Column("OtpOfOrder", pk)));
            Assert.Equal("Close", Column("Status", pk));
        }

        [Fact]
        public void AddDeliveryManAssignsAComplaintAnOrderOrABulkInvoice()
        {
            var crm = Site.As("CRM Manager");
            int user = Customer(Db.Unique("Customer")), prod = Db.Product(Db.Unique("Stevia")), bulkPk;
            int orderNo = Order(user, prod), bulkNo = BulkOrder(user, prod, out bulkPk), pk = Complain(crm, user, orderNo, prod);
            Assert.Contains("action=\"/Admin_CRM/AddDeliveryMan\"", crm.Get("/Admin_CRM/DashBoard"));
            // Each of the three assignments uses a different date, so each stored date shows which
            // row received which call.
            Assert.Contains("Assigned", crm.Post("/Admin_CRM/AddDeliveryMan", "comPk", pk, "delPk", Site.DeliveryMan, "delDate", "2030-02-01"));
            Assert.Contains("Assigned", crm.Post("/Admin_CRM/AddDeliveryMan", "Order", orderNo, "delPk", Site.DeliveryMan, "delDate", "2030-02-02"));
            // The bulk number is posted in the same Order field, and it updates the bulk invoice
            // instead of an order row.
            Assert.Contains("Assigned", crm.Post("/Admin_CRM/AddDeliveryMan", "Order", bulkNo, "delPk", Site.DeliveryMan, "delDate", "2030-02-03"));
            Assert.Equal(new DateTime(2030, 2, 1), Convert.ToDateTime(Column("DeliverDate", pk)));
            Assert.Equal(Site.DeliveryMan, Convert.ToInt32(Db.Scalar("SELECT DeliveryFk FROM Tbl_Order WHERE OrderNo = @p0 AND UserFk = @p1", orderNo, user)));
            Assert.Equal(new DateTime(2030, 2, 2), Convert.ToDateTime(Db.Scalar("SELECT DeliveryDate FROM Tbl_Order WHERE OrderNo = @p0 AND UserFk = @p1", orderNo, user)));
            Assert.Equal(Site.DeliveryMan, Convert.ToInt32(Db.Scalar("SELECT DeliveryFk FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulkPk)));
            Assert.Equal(new DateTime(2030, 2, 3), Convert.ToDateTime(Db.Scalar("SELECT DeliverDate FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulkPk)));
        }
    }
}
