/*
 * Tests the inventory manager's, distributor's and delivery man's actions, checking both the pages
 * they return and how the stock columns move. The static helpers wrap the recurring SQL lookups
 * and the multi-step ordering flows. SupplierOrder and DistributorOrder post a line, finalise it,
 * then read back the key the finalising step created, so later calls depend on that order. Most
 * tests compare Tbl_Product.Quantity with the admin's availQntt row after each step, because
 * receiving, returning and dispatching are expected to move both by the same amount. Several tests
 * repeat an action to show that a second call takes nothing more off the stock.
 */
using System;
using System.Linq;
using Xunit;

namespace CyveDex.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// Convert.ToInt32 accepts whatever numeric type the scalar comes back as, so the callers
        /// can compare against plain int literals.
        /// </summary>
        static int Int(string sql, params object[] args) { return Convert.ToInt32(Db.Scalar(sql, args)); }

        static int Quantity(int prod) { return Int("SELECT Quantity FROM Tbl_Product WHERE ProductPk = @p0", prod); }

        /// <summary>
        /// Only the row with orderBy 'Admin' is read, because the distributor keeps separate rows
        /// with orderBy 'Distributor' in the same table.
        /// </summary>
        static int Available(int prod) { return Int("SELECT availQntt FROM Tbl_AvailableProdQntt WHERE productFk = @p0 AND orderBy = 'Admin'", prod); }

        /// <summary>The inventory manager adds a supplier, orders the product from him and places the order; returns the order's pk.</summary>
        static int SupplierOrder(Site s, int prod, int quantity)
        {
            string supplier = Db.Unique("Supplier");
            s.Post("/Inventory/AddSupplier", "suppliername", supplier);
            // The supplier's key is looked up by its unique name, since adding a supplier returns
            // no key.
            int sup = Int("SELECT supplierpk FROM SupplierMaster WHERE suppliername = @p0", supplier);
            // The action answers with a JSON string, so the expected text includes the quotes.
            Assert.Equal("\"Record Added\"", s.Post("/Inventory/OrderProductFromSupplier", "sup", sup, "prod", prod, "orderQntt", quantity));
            s.Get("/Inventory/FinalSuplierOrder");
            // The product is new to this test, so its single supplier row identifies the order
            // that finalising created.
            return Int("SELECT OrderFk FROM Tbl_PRoductOrderFromSupplier WHERE prodfk = @p0", prod);
        }

        /// <summary>
        /// Takes the row the query yields for the order, so it assumes the order has one item;
        /// ReceivingMoreThanWasOrderedIsRefused calls it before adding a second row.
        /// </summary>
        static int Item(int order) { return Int("SELECT OrderSuplierProPK FROM Tbl_PRoductOrderFromSupplier WHERE OrderFk = @p0", order); }

        /// <summary>
        /// Uses the same numbering rule as the customer tests: an empty Tbl_Order gives 1000,
        /// otherwise the maximum plus one.
        /// </summary>
        static int NewOrderNo() { return Int("SELECT IFNULL(MAX(OrderNo), 999) + 1 FROM Tbl_Order"); }

        static Site Distributor() { var s = new Site(); s.DistributorSignIn(); return s; }

        /// <summary>
        /// The distributor is found by the fixed email of the seeded distributor account.
        /// </summary>
        static int DistPk() { return Int("SELECT dist_pk FROM Tbl_Distributor WHERE emailOfDist = 'distributor@cyvedex.local'"); }

        /// <summary>The distributor orders the product from the company and places the order; returns the invoice's BulkPk.</summary>
        static int DistributorOrder(Site s, int prod, int quantity)
        {
            Assert.Equal("\"Record Added\"", s.Post("/Dis_Inventory/SaveBulkOrder", "prodFk", prod, "orderQntt", quantity));
            s.Get("/Dis_Inventory/FinalBulkRecord");
            // The product is unique to the test, and filtering by this distributor's pk picks the
            // line whose invoice was just finalised.
            return Int("SELECT bulkFk FROM Tbl_BulkProductMaster WHERE prodFk = @p0 AND distFk = @p1", prod, DistPk());
        }

        [Fact]
        public void J46_StockPagesSeparateLowFromSufficientStock()
        {
            string low = Db.Unique("Low stevia"), plenty = Db.Unique("Plenty stevia");
            // Quantity 3 is meant to count as low stock and 50 as sufficient; the dashboard must
            // list only the low product.
            int lowPk = Db.Product(low, quantity: 3);
            Db.Product(plenty, quantity: 50);
            var s = Site.As("Inventory Manager");
            string dashboard = s.Get("/Inventory/In_DashbOard");
            Assert.Contains(low, dashboard);
            Assert.DoesNotContain(plenty, dashboard);
            Assert.Contains(plenty, s.Get("/Inventory/Stock_In"));
            // The stock-out page for one product must show its name together with the 3 available.
            Assert.Contains(low + ": 3 available", s.Get("/Inventory/Stock_Out?prd=" + lowPk));
            Assert.Contains("\"availQntt\":3", s.Post("/Inventory/CheckMinQntt", "prodFk", lowPk));
        }

        [Fact]
        public void J47_TheInventoryManagerOrdersFromASupplier()
        {
            string name = Db.Unique("Ordered stevia");
            int prod = Db.Product(name);
            var s = Site.As("Inventory Manager");
            string supplier = Db.Unique("Supplier");
            s.Post("/Inventory/AddSupplier", "suppliername", supplier);
            Assert.Contains(supplier, s.Get("/Inventory/OrderProduct"));
            int sup = Int("SELECT supplierpk FROM SupplierMaster WHERE suppliername = @p0", supplier);
            Assert.Equal("\"Record Added\"", s.Post("/Inventory/OrderProductFromSupplier", "sup", sup, "prod", prod, "orderQntt", 20));
            // Ordering the same product from the same supplier a second time is refused.
            Assert.Equal("\"Record Already Exist\"", s.Post("/Inventory/OrderProductFromSupplier", "sup", sup, "prod", prod, "orderQntt", 20));
            Assert.Contains(name, s.Post("/Inventory/All_ProductSupRecord"));
            // Finalising the supplier order leads back to the order list.
            Assert.Equal("/Inventory/OrderProduct", Site.Target(s.Get("/Inventory/FinalSuplierOrder")));
            int order = Int("SELECT OrderFk FROM Tbl_PRoductOrderFromSupplier WHERE prodfk = @p0", prod);
            // The new order starts as Pending; its key column is spelled Oerder_pk in the schema,
            // and the query must use that spelling.
            Assert.Equal("Pending", Db.Scalar("SELECT Status FROM tbl_OrderProduct WHERE Oerder_pk = @p0", order));
            Assert.Contains(name, s.Post("/Inventory/AllProdOrderData", "OrderNO", Db.Scalar("SELECT SupOrderNo FROM tbl_OrderProduct WHERE Oerder_pk = @p0", order)));
            Assert.Contains("EditOrder?OrderPk=" + order + "\"", s.Get("/Inventory/OrderProduct"));
            // Deleting the order's only item empties the edit page, and deleting the order by
            // orderPk then removes its edit link from the list.
            s.Post("/Inventory/DeletOrder", "pk", Item(order));
            Assert.DoesNotContain(name, s.Get("/Inventory/EditOrder?OrderPk=" + order));
            Assert.Equal("/Inventory/OrderProduct", Site.Target(s.Post("/Inventory/Delete", "orderPk", order)));
            Assert.DoesNotContain("EditOrder?OrderPk=" + order + "\"", s.Get("/Inventory/OrderProduct"));
        }

        [Fact]
        public void J48_ReceivingAndReturningMoveTheProductsQuantityAndItsAvailableQuantity()
        {
            string name = Db.Unique("Received stevia");
            int prod = Db.Product(name, quantity: 50);
            var s = Site.As("Inventory Manager");
            int order = SupplierOrder(s, prod, 20);
            Assert.Contains(name, s.Get("/Inventory/EditOrder?OrderPk=" + order));
            // Receiving 15 units of the 20 ordered on top of stock of 50 gives 65 in both the
            // product and its available row.
            s.Post("/Inventory/EditOrder", "ordprodPk", Item(order), "RecieveQuantity", 15, "RecieveDate", "2024-05-01", "Status", "Half Recieve");
            Assert.Equal(65, Quantity(prod));
            Assert.Equal(65, Available(prod));
            Assert.Contains("Return_product?ret=" + order + "\"", s.Get("/Inventory/RecieveOrder"));
            Assert.Contains(name, s.Get("/Inventory/Return_product?ret=" + order));
            // Returning 5 of the received units takes both figures from 65 down to 60.
            s.Post("/Inventory/Return_product", "ret", order, "ordprodPk", Item(order), "ReturnQuantity", 5, "Returndate", "2024-05-03");
            Assert.Equal(60, Quantity(prod));
            Assert.Equal(60, Available(prod));
            Assert.Contains("Return_product?ret=" + order + "\"", s.Get("/Inventory/ReturnProductList"));
        }

        [Fact]
        public void ReceivingMoreThanWasOrderedIsRefused()
        {
            int prod = Db.Product(Db.Unique("Over stevia"), quantity: 50);
            var s = Site.As("Inventory Manager");
            int order = SupplierOrder(s, prod, 20), item = Item(order), first = Db.Product(Db.Unique("First stevia"), quantity: 50);
            // A second item row is inserted into the same order, so one post can edit two rows at
            // once.
            int firstItem = Db.Insert("INSERT INTO Tbl_PRoductOrderFromSupplier (OrderFk, prodfk, OrderQuantity, IsActive) VALUES (@p0, @p1, 20, 1)", order, first);
            // A later row over its ordered quantity leaves the earlier rows unsaved too.
            string answer = s.Post("/Inventory/EditOrder", "ordprodPk", firstItem, "ordprodPk", item, "RecieveQuantity", 5, "RecieveQuantity", 25, "RecieveDate", "2024-05-01", "RecieveDate", "2024-05-01", "Status", " Recieved");
            // The refused post sends the user back to the edit page of this order.
            Assert.Equal("/Inventory/EditOrder?OrderPk=" + order, Site.Target(answer));
            Assert.Equal(50, Quantity(prod));
            Assert.Equal(50, Available(prod));
            Assert.Equal(50, Quantity(first));
            Assert.Equal(50, Available(first));
        }

        [Fact]
        public void J49_TheInventoryManagerSendsACustomersBulkOrder()
        {
            string name = Db.Unique("Bulk stevia");
            int prod = Db.Product(name, quantity: 50);
            // The INSERT … SELECT gives the invoice the next bulk order number, the maximum plus
            // one or 1 on an empty table, for customer 1.
            int bulk = Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (IsActive, UserPk, Status, OrderNo, OrderFrom, DeliverDate, DeliveryFk) SELECT 1, 1, 'Pending', IFNULL(MAX(OrderNo), 0) + 1, 'Customer', @p0, 1 FROM Tbl_BulkInvoiceMaster", DateTime.Now);
            Db.Insert("INSERT INTO Tbl_BulkProductMaster (prodFk, bulkFk, isaCative, userFk, orderQntt) VALUES (@p0, @p1, 1, 1, 8)", prod, bulk);
            var s = Site.As("Inventory Manager");
            // The link's ampersand comes out HTML-encoded as &amp;, so the expected text includes
            // the encoded form.
            Assert.Contains("ViewBUlkOrderDetail?bulk=" + bulk + "&amp;", s.Get("/Inventory/ManageInventory"));
            Assert.Contains("ViewBUlkOrderDetail?bulk=" + bulk + "&amp;", s.Get("/Inventory/BulkOrder_ByCutomer"));
            Assert.Contains(name, s.Get("/Inventory/ViewBUlkOrderDetail?bulk=" + bulk + "&UserFk=1"));
            Assert.Contains("\"orderQntt\":8", s.Post("/Inventory/ChckQuantiy", "blkPrd", prod, "userfk", 1, "bulk", bulk));
            // Sending 6 of the 8 ordered records sendQntt 6 and takes stock from 50 to 44 in both
            // places.
            s.Post("/Inventory/BulkPrductUpdateForInventory", "userfk", 1, "bulkFk", bulk, "prodPks", prod, "sendQ", 6);
            Assert.Equal(6, Int("SELECT sendQntt FROM Tbl_BulkProductMaster WHERE bulkFk = @p0", bulk));
            Assert.Equal(44, Quantity(prod));
            Assert.Equal(44, Available(prod));
            Assert.Equal("Yes", Db.Scalar("SELECT isTransferFromInventory FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk));
            // A sent order completed or sent again takes nothing more off the stock.
            Assert.Contains("Already", s.Post("/Inventory/CompleteBulkProductFromInventory", "bulk", bulk, "user", 1));
            Assert.Equal(44, Quantity(prod));
            // A second send of 6 must leave the available figure at 44.
            s.Post("/Inventory/BulkPrductUpdateForInventory", "userfk", 1, "bulkFk", bulk, "prodPks", prod, "sendQ", 6);
            Assert.Equal(44, Available(prod));
        }

        [Fact]
        public void CompletingACustomerOrderFromInventoryTakesItsQuantitiesOffTheStock()
        {
            int prod = Db.Product(Db.Unique("Dispatched stevia"), quantity: 50);
            int no = NewOrderNo();
            // The order is inserted directly for user 1: four units, a delivery man and a delivery
            // date, as the inventory page lists it.
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, OrderStatus, ProductFk, UserFk, OrderQuantity, ProductPrice, OrderDate, DeliveryFk, DeliveryDate) VALUES (@p0, 'Pending', @p1, 1, 4, 100, @p2, 1, @p2)", no, prod, DateTime.Now);
            var s = Site.As("Inventory Manager");
            Assert.Contains("name=\"orderNo\" value=\"" + no + "\"", s.Get("/Inventory/ManageInventory"));
            Assert.Contains("Completed", s.Post("/Inventory/CompleteOrderFromInventory", "orderNo", no));
            // Completing takes the 4 ordered units off the 50, leaving 46 in both figures.
            Assert.Equal(46, Quantity(prod));
            Assert.Equal(46, Available(prod));
            Assert.Equal("Yes", Db.Scalar("SELECT isTransferFromInventory FROM Tbl_Order WHERE OrderNo = @p0", no));
            // The invoice number comes from the order's own number; a second completion changes neither it nor the stock.
            s.Post("/Inventory/CompleteOrderFromInventory", "orderNo", no);
            Assert.Equal(46, Quantity(prod));
            // For example, order number 1000 gives the invoice DAS/22-23/11000.
            Assert.Equal("DAS/22-23/" + (10000 + no), Db.Scalar("SELECT Invoice FROM Tbl_Order WHERE OrderNo = @p0", no));
        }

        [Fact]
        public void CompletingACustomersComplaintFromInventoryTakesTheReplacementOffTheStock()
        {
            string name = Db.Unique("Replaced stevia");
            int prod = Db.Product(name, quantity: 50);
            var customer = Site.Customer();
            int no = customer.Order(prod, 2);
            // The order is marked delivered before the customer complains, and the complaint asks
            // for 2 replacement units.
            Site.Deliver(no);
            customer.Post("/Home/SaveCommonComplain", "fault", "Cracked", "desc", "Leaking", "orderPk", Int("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0", no), "ReplaceQntt", 2, "orderNo", no);
            // Both stock figures are taken after the complaint and before inventory acts, so only
            // the inventory completion can account for the expected drop of 2.
            int complaint = Int("SELECT Complain_Pk FROM Tbl_Register_Complain_Master WHERE ProOrderNO = @p0", no), quantity = Quantity(prod), available = Available(prod);
            Site.Assign("comPk", complaint);
            var s = Site.As("Inventory Manager");
            Assert.Contains(name, s.Get("/Inventory/ReturnProductComplain"));
            Assert.Contains("Order Completed From Inventory ...", s.Post("/Inventory/CompleteComplainFromInventory", "orderNo", complaint));
            // The second completion must not take the replacement off the stock again; the checks
            // below expect a single drop of 2.
            s.Post("/Inventory/CompleteComplainFromInventory", "orderNo", complaint);
            Assert.Equal(quantity - 2, Quantity(prod));
            Assert.Equal(available - 2, Available(prod));
        }

        [Fact]
        public void J50_DeletingAProductOrASupplierReturnsToItsList()
        {
            string name = Db.Unique("Deleted stevia"), supplier = Db.Unique("Supplier");
            int prod = Db.Product(name);
            var s = Site.As("Inventory Manager");
            Assert.Contains(name, s.Get("/Inventory/AddProduct"));
            // The posted field name picks what Delete removes, and each case redirects to that
            // entity's list: Prod to AddProduct, sup to AddSupplier, orderPk to OrderProduct.
            Assert.Equal("/Inventory/AddProduct", Site.Target(s.Post("/Inventory/Delete", "Prod", prod)));
            Assert.DoesNotContain(name, s.Get("/Inventory/AddProduct"));
            s.Post("/Inventory/AddSupplier", "suppliername", supplier);
            Assert.Contains(supplier, s.Get("/Inventory/AddSupplier"));
            int sup = Int("SELECT supplierpk FROM SupplierMaster WHERE suppliername = @p0", supplier);
            Assert.Equal("/Inventory/AddSupplier", Site.Target(s.Post("/Inventory/Delete", "sup", sup)));
            Assert.DoesNotContain(supplier, s.Get("/Inventory/AddSupplier"));
            // The PDF page is only fetched, so a failure to render fails the test.
            s.Get("/Inventory/SendPDf");
        }

        [Fact]
        public void SignedOutCallsOfTheInventoryActionsChangeNothing()
        {
            // The supplier order is placed by a signed-in inventory manager; every call after this
            // is made from a fresh session with no sign-in.
            int prod = Db.Product(Db.Unique("Guarded stevia"), quantity: 50), order = SupplierOrder(Site.As("Inventory Manager"), prod, 20), no = NewOrderNo();
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, OrderStatus, ProductFk, UserFk, OrderQuantity) VALUES (@p0, 'Pending', @p1, 1, 4)", no, prod);
            int complaint = Db.Insert("INSERT INTO Tbl_Register_Complain_Master (IsAsctive, prodfk, damageQntt) VALUES (1, @p0, 2)", prod);
            int bulk = Db.Insert("INSERT INTO Tbl_BulkInvoiceMaster (IsActive, UserPk, Status, OrderNo) SELECT 1, 1, 'Pending', IFNULL(MAX(OrderNo), 0) + 1 FROM Tbl_BulkInvoiceMaster");
            // Each entry is a path followed by alternating form names and values; c.Skip(1) passes
            // the pairs to Post.
            var calls = new[]
            {
                new object[] { "/Inventory/EditOrder", "ordprodPk", Item(order), "RecieveQuantity", 5, "RecieveDate", "2024-05-01", "Status", "Half Recieve" },
                new object[] { "/Inventory/Return_product", "ret", order, "ordprodPk", Item(order), "ReturnQuantity", 5, "Returndate", "2024-05-03" },
                new object[] { "/Inventory/BulkPrductUpdateForInventory", "userfk", 1, "bulkFk", bulk, "prodPks", prod, "sendQ", 3 },
                new object[] { "/Inventory/CompleteOrderFromInventory", "orderNo", no }, new object[] { "/Inventory/CompleteComplainFromInventory", "orderNo", complaint },
                new object[] { "/Inventory/OrderProductFromSupplier", "sup", 1, "prod", prod, "orderQntt", 5 }, new object[] { "/Inventory/ChckQuantiy", "blkPrd", prod, "bulk", bulk },
                new object[] { "/Dis_Inventory/Delete", "orderPk", order }, new object[] { "/Inventory/Delete", "Prod", prod },
            };
            string signIn = "name=\"UserId\"";
            // A controller counts as open when its edit page, fetched without sign-in, does not
            // show the sign-in form's UserId field.
            var open = new[] { "/Dis_Inventory", "/Inventory" }.Where(c => !new Site().Get(c + "/EditOrder?OrderPk=" + order).Contains(signIn)).ToList<object>();
            // A call counts as open when its answer shows neither the sign-in form nor "Please
            // Login"; the empty list asserted below means every path was refused.
            open.AddRange(calls.Where(c => !System.Text.RegularExpressions.Regex.IsMatch(new Site().Post((string)c[0], c.Skip(1).ToArray()), signIn + "|Please Login")).Select(c => c[0]));
            Assert.Empty(open);
            // The stock, the product's active flag, the order's active flag and the single
            // supplier row must all be unchanged from before the signed-out calls.
            Assert.Equal(50, Quantity(prod));
            Assert.Equal(50, Available(prod));
            Assert.Equal(1, Int("SELECT IsActive FROM Tbl_Product WHERE ProductPk = @p0", prod));
            Assert.Equal(1, Int("SELECT IsActive FROM tbl_OrderProduct WHERE Oerder_pk = @p0", order));
            Assert.Equal(1, Int("SELECT COUNT(*) FROM Tbl_PRoductOrderFromSupplier WHERE prodfk = @p0", prod));
        }

        [Fact]
        public void J16_TheDistributorSignsInAndReachesHisDashboard()
        {
            var s = new Site();
            string target = Site.Target(s.DistributorSignIn());
            Assert.Equal("/Dis_Inventory/Dashboard", target);
            Assert.Contains("/Dis_Inventory/OrderProduct", s.Get(target));
        }

        [Fact]
        public void J51_TheDistributorSeesHisStock()
        {
            string low = Db.Unique("Dist low"), plenty = Db.Unique("Dist plenty");
            int lowPk = Db.Product(low), plentyPk = Db.Product(plenty);
            // Both rows use minQntt 100, so 7 is under the minimum and 300 is over it; only the
            // first must appear on Stock_Out.
            string sql = "INSERT INTO Tbl_AvailableProdQntt (productFk, availQntt, minQntt, orderBy, orderMasterFk, IsActive) VALUES (@p0, @p1, 100, 'Distributor', @p2, 1)";
            Db.Insert(sql, lowPk, 7, DistPk());
            Db.Insert(sql, plentyPk, 300, DistPk());
            var s = Distributor();
            string stockOut = s.Get("/Dis_Inventory/Stock_Out");
            Assert.Contains(low, stockOut);
            Assert.DoesNotContain(plenty, stockOut);
            Assert.Contains(plenty, s.Get("/Dis_Inventory/Stock_In"));
            Assert.Contains("\"availQntt\":7", s.Post("/Dis_Inventory/CheckMinQntt", "prodFk", lowPk));
        }

        [Fact]
        public void J52_TheDistributorPlacesABulkOrder()
        {
            string name = Db.Unique("Dist order"), dropped = Db.Unique("Dist dropped");
            int prod = Db.Product(name), other = Db.Product(dropped);
            var s = Distributor();
            Assert.Contains(name, s.Get("/Dis_Inventory/OrderProduct"));
            // A product is added and then deleted from the open list, so only the kept product
            // reaches the finalised invoice.
            s.Post("/Dis_Inventory/SaveBulkOrder", "prodFk", other, "orderQntt", 3);
            Assert.Contains(dropped, s.Post("/Dis_Inventory/All_BulkRecord"));
            s.Post("/Dis_Inventory/DeleteBulk", "delPk", Int("SELECT BukProd_Pk FROM Tbl_BulkProductMaster WHERE prodFk = @p0", other));
            Assert.DoesNotContain(dropped, s.Post("/Dis_Inventory/All_BulkRecord"));
            int bulk = DistributorOrder(s, prod, 12);
            // With nothing left on the list, finalising again leads back to the order page.
            Assert.Equal("/Dis_Inventory/OrderProduct", Site.Target(s.Get("/Dis_Inventory/FinalBulkRecord")));
            Assert.Equal("Pending", Db.Scalar("SELECT Status FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk));
            Assert.Contains("DetailOfOrderOfDistributor?orderPk=" + bulk + "\"", s.Get("/Dis_Inventory/OrderProduct"));
            Assert.Contains(name, s.Get("/Dis_Inventory/DetailOfOrderOfDistributor?orderPk=" + bulk));
        }

        [Fact]
        public void ADistributorsBulkOrderGetsTheNextOrderNumber()
        {
            // The distributor's invoices in Process are put back to Pending before the maximum is
            // read.
            Db.Execute("UPDATE Tbl_BulkInvoiceMaster SET Status = 'Pending' WHERE DistFk = @p0 AND Status = 'Process'", DistPk());
            // The maximum covers active invoices of every distributor and customer, so the new
            // order must get that maximum plus one.
            int max = Int("SELECT IFNULL(MAX(OrderNo), 0) FROM Tbl_BulkInvoiceMaster WHERE IsActive = 1");
            int bulk = DistributorOrder(Distributor(), Db.Product(Db.Unique("Numbered")), 2);
            Assert.Equal(max + 1, Int("SELECT OrderNo FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk));
        }

        [Fact]
        public void J53_TheDistributorReceivesADeliveredOrder()
        {
            string name = Db.Unique("Dist received");
            int prod = Db.Product(name);
            var s = Distributor();
            int bulk = DistributorOrder(s, prod, 9);
            // Before delivery, the order must not be offered for receiving.
            Assert.DoesNotContain("RecieveingQuantity?orderPk=" + bulk + "\"", s.Post("/Dis_Inventory/RecieveOrder"));
            Site.DeliverBulk(bulk);
            Assert.Contains("RecieveingQuantity?orderPk=" + bulk + "\"", s.Post("/Dis_Inventory/RecieveOrder"));
            Assert.Contains(name, s.Get("/Dis_Inventory/RecieveingQuantity?orderPk=" + bulk));
            s.Post("/Dis_Inventory/BulkPrductUpdateForDis_Inventory", "bulkFk", bulk);
            // Receiving again, or receiving another distributor's order, adds nothing.
            Db.Insert("INSERT INTO Tbl_BulkProductMaster (prodFk, bulkFk, isaCative, distFk, orderQntt) VALUES (@p0, @p1, 1, 0, 5)", prod, -bulk);
            s.Post("/Dis_Inventory/BulkPrductUpdateForDis_Inventory", "bulkFk", bulk);
            s.Post("/Dis_Inventory/BulkPrductUpdateForDis_Inventory", "bulkFk", -bulk);
            // Only the first receipt counts, so the 9 ordered units are the distributor's whole
            // available quantity.
            Assert.Equal(9, Int("SELECT availQntt FROM Tbl_AvailableProdQntt WHERE productFk = @p0 AND orderBy = 'Distributor'", prod));
            s.Get("/Dis_Inventory/UsingQuantity?OrderPk=" + bulk);
            s.Get("/Dis_Inventory/SendPDf");
            // The product is created only for this delete, which must lead back to the
            // distributor's order page.
            Assert.Equal("/Dis_Inventory/OrderProduct", Site.Target(s.Post("/Dis_Inventory/Delete", "Prod", Db.Product(Db.Unique("Gone")))));
        }

        [Fact]
        public void J57_TheDeliveryManMarksAnOrderAssignedToHimDelivered()
        {
            int no = Site.Customer().Order(Db.Product(Db.Unique("Delivered")), 2);
            // The order must be completed from inventory before it can be assigned and delivered.
            Assert.Contains("Completed", Site.As("Inventory Manager").Post("/Inventory/CompleteOrderFromInventory", "orderNo", no));
            Site.Assign("Order", no);
            var s = new Site();
            string page = s.Get(Site.Target(s.StaffSignIn("Delivery")));
            // The dashboard carries the assigned order number in a hidden Order field, which the
            // Delivered post sends back.
            Assert.Contains("<input type=\"hidden\" name=\"Order\" value=\"" + no + "\">", page);
            Assert.Equal("/DeliveryMaster/DashBoard", Site.Target(s.Post("/DeliveryMaster/Delivered", "Order", no)));
            Assert.Equal("Delivered", Db.Scalar("SELECT OrderStatus FROM Tbl_Order WHERE OrderNo = @p0", no));
            // Only the date part is compared, since the stored completion time holds the moment of
            // delivery.
            Assert.Equal(DateTime.Today, Convert.ToDateTime(Db.Scalar("SELECT CompleteOrderDate FROM Tbl_Order WHERE OrderNo = @p0", no)).Date);
        }

        [Fact]
        public void ADeliveryManCannotMarkWhatIsAssignedToAnother()
        {
            int no = Site.Customer().Order(Db.Product(Db.Unique("Not his")), 1);
            Site.Assign("Order", no);
            string other = Db.Unique("dm").Replace(" ", "") + "@mail.test";
            // A second, active delivery man is inserted, who signs in through the same staff
            // sign-in with the Delivery role.
            Db.Insert("INSERT INTO Tbl_DeliveryManMaster (delEmail, delpass, IsActive) VALUES (@p0, 'pw', 1)", other);
            var s = new Site();
            s.Post("/Home/AdminLogin", "UserId", other, "Password", "pw", "user", "Delivery");
            // The order assigned above must not appear on this delivery man's dashboard, and his
            // Delivered post must leave it Pending.
            Assert.DoesNotContain("value=\"" + no + "\"", s.Get("/DeliveryMaster/DashBoard"));
            s.Post("/DeliveryMaster/Delivered", "Order", no);
            Assert.Equal("Pending", Db.Scalar("SELECT OrderStatus FROM Tbl_Order WHERE OrderNo = @p0", no));
        }
    }
}
