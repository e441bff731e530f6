/*
 * Exercises the customer-facing /Home actions end to end, from browsing through sign-up, sign-in,
 * cart, wish list, addresses, checkout, orders, complaints, bulk orders, promo codes and staff
 * sign-in. Each test drives one or more Site sessions with Get and Post, then checks the HTML they
 * return and the rows that SQL queries report afterwards. Rows are created with Db.Unique names,
 * so one test's data cannot match another test's assertions. The static helpers at the top look up
 * keys and seed orders that later steps depend on. Because of that, most tests must run their
 * calls in the written order.
 */
using System;
using Xunit;

namespace CyveDex.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Converts the scalar to int, so the key can be concatenated into URLs and passed as a
        /// form value whatever numeric type the query yields.
        /// </summary>
        static int Uid(string email) { return Convert.ToInt32(Db.Scalar("SELECT UID FROM Tbl_Registration WHERE Email = @p0", email)); }

        static object Value(string sql, params object[] args) { return Db.Scalar(sql, args); }

        /// <summary>
        /// MAX picks the newest cart or wish-list row for the user and product, since the same
        /// product can be added more than once within a test.
        /// </summary>
        static int CartRow(int uid, int product) { return Convert.ToInt32(Value("SELECT MAX(CartWishPk) FROM Tbl_CartAndWishList WHERE UserFk = @p0 AND ProductFk = @p1", uid, product)); }

        /// <summary>
        /// Inserts a pending cash order for two units at price 100 without going through checkout,
        /// and returns its order number.
        /// </summary>
        static int Order(int uid, int product)
        {
            // COALESCE seeds numbering at 999 + 1, so on an empty table the first order is 1000;
            // otherwise it is the current maximum plus one, e.g. 1041 becomes 1042.
            int no = Convert.ToInt32(Value("SELECT COALESCE(MAX(OrderNo), 999) + 1 FROM Tbl_Order"));
            Db.Insert("INSERT INTO Tbl_Order (OrderNo, UserFk, ProductFk, ProductPrice, OrderQuantity, OrderStatus, PaymentMethod, PaymentStatus, OrderDate) VALUES (@p0, @p1, @p2, 100, 2, 'Pending', 'Cash', 'Pending', @p3)", no, uid, product, DateTime.Now);
            return no;
        }

        /// <summary>
        /// The submitBtn value decides what the cart action does with the product: the default adds
        /// it to the cart, and the tests also send "Buy Now" and "Wish List".
        /// </summary>
        static string AddToCart(Site s, int product, int quantity, string button = "Add to cart")
        {
            return s.Post("/Home/Cart", "ProductFk", product, "Quantity", quantity, "submitBtn", button);
        }

        [Fact]
        public void J1_BrowsingShowsCategoriesBestDealsAndProductDetails()
        {
            // The category needs a row of its own so that the catePk filter page and the category
            // name shown on the detail page can both be checked.
            string category = Db.Unique("Category");
            int cat = Db.Insert("INSERT INTO Tbl_ProductCategory (CategoryName, IsActive, CreatedDate) VALUES (@p0, 1, @p1)", category, DateTime.Now);
            string name = Db.Unique("Deal");
            int p = Db.Product(name, category: cat);
            // The flag is set directly so that the product qualifies for /Home/BestDeals.
            Db.Execute("UPDATE Tbl_Product SET IsBestDealProduct = 1 WHERE ProductPk = @p0", p);
            // The extra image path is checked on the detail page, so it must stay in step with the
            // assertion below.
            Db.Insert("INSERT INTO Tbl_ProductMultipleImages (ProductFk, Image1, IsActive) VALUES (@p0, '/ProductImages/extra1.png', 1)", p);
            var s = new Site();
            Assert.Contains(name, s.Get("/Home/AllCategoryProducProductDetail?catePk=" + cat));
            Assert.Contains(name, s.Get("/Home/BestDeals"));
            string detail = s.Get("/Home/ProductDetails?ProductId=" + p);
            Assert.Contains(category, detail);
            Assert.Contains("/ProductImages/extra1.png", detail);
            Assert.Contains("value=\"Buy Now\"", detail);
            // These static pages are only checked for an h2 heading, which is enough to show that
            // each one renders.
            foreach (var page in new[] { "AboutUs", "Sugar_Free_Extract", "Steviol_Glycosides", "Rebaudioside" })
                Assert.Contains("<h2>", s.Get("/Home/" + page));
        }

        [Fact]
        public void J2_ContactUsIsStored()
        {
            string subject = Db.Unique("Subject");
            new Site().Post("/Home/ContactUs", "Name", "Ravi", "PhoneNo", "99", "Email", "r@mail.test", "Subject", subject, "Message", "Hello");
            // The message is looked up by its unique subject, because other runs may have stored
            // the same message text.
            Assert.Equal("Hello", Value("SELECT Message FROM Tbl_ContactUs WHERE Subject = @p0", subject));
        }

        [Fact]
        public void J3_SignUpRegistersTheCustomerWithInitialsAndAnAddress()
        {
            // NewCustomer returns the email it registered, and that email is the way back to the
            // new UID.
            int uid = Uid(new Site().NewCustomer());
            // uniqId is expected to begin with the initials of the three-part name that
            // NewCustomer registers; the test checks only the prefix.
            Assert.StartsWith("AKR", (string)Value("SELECT uniqId FROM Tbl_Registration WHERE UID = @p0", uid));
            Assert.Equal("Asha Kumari Rao", Value("SELECT Name FROM Tbl_Registration WHERE UID = @p0", uid));
            Assert.Equal("MG Road", Value("SELECT Locality FROM Tbl_Address WHERE UserFk = @p0 AND IsDefault = 1", uid));
            // Spaces are removed from the unique text so that it forms a usable email address.
            string email = Db.Unique("solo").Replace(" ", "") + "@mail.test";
            // Signing up with only a first name, and no middle or last name fields, must still
            // create the registration row.
            new Site().Post("/Home/LoginAndSignUp", "Name", "Asha", "Email", email, "Password", "pw");
            Assert.Equal("Asha", Value("SELECT Name FROM Tbl_Registration WHERE Email = @p0", email));
        }

        [Fact]
        public void J4_CustomerSignsInAndOut()
        {
            var s = new Site();
            s.NewCustomer();
            // The logout link only appears for a signed-in session, so its presence or absence on
            // the home page is the sign-in check.
            Assert.Contains("/Home/UserLogout", s.Get("/"));
            s.Get("/Home/UserLogout");
            Assert.DoesNotContain("/Home/UserLogout", s.Get("/"));
        }

        [Fact]
        public void J5_ChangedPasswordSignsIn()
        {
            var s = new Site();
            string email = s.NewCustomer();
            Assert.Contains("name=\"Password2\"", s.Get("/Home/ChangePassword"));
            s.Post("/Home/ChangePassword", "Password2", "pw2", "UserId", Uid(email));
            // After the change, the old password pw1 must be sent back to /Home/Login, and the new
            // password pw2 must land on /Home/Index.
            Assert.Equal("/Home/Login", Site.Target(s.Post("/Home/UserLogin", "Email", email, "Password", "pw1")));
            Assert.Equal("/Home/Index", Site.Target(s.Post("/Home/UserLogin", "Email", email, "Password", "pw2")));
        }

        [Fact]
        public void J6_ProfileUpdatesWithPhotoAndAddsAnAddress()
        {
            var s = new Site();
            string email = s.NewCustomer();
            int uid = Uid(email);
            string other = new Site().NewCustomer();
            // The email belongs to another customer, so the update must be refused with the
            // duplicate message.
            Assert.Contains("Allready existed", s.PostFiles("/Home/UserProfile", "Name", "Asha R", "Email", other, "UserId", uid));
            // This post sends the profile fields together with a four-byte file under Profile; the
            // later asserts expect a stored .png path under /UserProfileImages/ that is not the
            // default image.
            s.PostFiles("/Home/UserProfile", "Name", "Asha R", "Email", email, "PhoneNo", "1", "HouseNo", "44", "City", "Goa", "PinCode", "403001", "UserId", uid, "Profile", new byte[] { 137, 80, 78, 71 });
            string page = s.Get("/Home/UserProfile");
            Assert.Contains("value=\"Asha R\"", page);
            Assert.Contains("/UserProfileImages/", page);
            string photo = (string)Value("SELECT Profile FROM Tbl_Registration WHERE UID = @p0", uid);
            Assert.EndsWith(".png", photo);
            Assert.NotEqual("/UserProfileImages/Profile.png", photo);
            // A file named with a .txt extension must not replace the photo, so the Profile column
            // is expected to keep the path stored above.
            s.PostFiles("/Home/UserProfile", "Name", "Asha R", "Email", email, "UserId", uid, "Profile", ("note.txt", new byte[] { 65 }));
            Assert.Equal(photo, Value("SELECT Profile FROM Tbl_Registration WHERE UID = @p0", uid));
            // The house number and pin code from the profile post must produce exactly one address
            // row, which shows the profile form also adds an address.
            Assert.Equal(1L, Value("SELECT COUNT(*) FROM Tbl_Address WHERE UserFk = @p0 AND HouseNo = '44' AND Pincode = '403001'", uid));
        }

        [Fact]
        public void J7_CartAddsChangesQuantityRemovesAndBuysNow()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            string name = Db.Unique("Cart item");
            int p = Db.Product(name);
            AddToCart(s, p, 2);
            Assert.Contains(name, s.Get("/Home/Cart"));
            // The row key is read after the add, because the quantity actions and the remove
            // action all address the cart row by CartWishPk.
            int row = CartRow(uid, p);
            s.Post("/Home/CartQuantityPlus", "CartWishPk", row);
            // Quantity starts at 2 from AddToCart, goes to 3 after the plus action and back to 2
            // after the minus action; the long literals match the type the scalar yields.
            Assert.Equal(3L, Value("SELECT Quantity FROM Tbl_CartAndWishList WHERE CartWishPk = @p0", row));
            s.Post("/Home/CartQuantityMinus", "CartWishPk", row);
            Assert.Equal(2L, Value("SELECT Quantity FROM Tbl_CartAndWishList WHERE CartWishPk = @p0", row));
            s.Get("/Home/RemoveCartItem?CartId=" + row);
            Assert.DoesNotContain(name, s.Get("/Home/Cart"));
            // With "Buy Now" the response already contains the product, and the order summary that
            // follows lists it.
            Assert.Contains(name, AddToCart(s, p, 1, "Buy Now"));
            Assert.Contains(name, s.Get("/Home/OrderSummary"));
        }

        [Fact]
        public void J8_WishListMovesToCartAndBack()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            string name = Db.Unique("Wish item");
            int p = Db.Product(name);
            AddToCart(s, p, 1, "Wish List");
            Assert.Contains(name, s.Get("/Home/WishList"));
            // Wish-list and cart entries share one row, so the same row key is moved back and
            // forth between the two lists.
            int row = CartRow(uid, p);
            s.Get("/Home/MoveTocart?WishId=" + row);
            Assert.Contains(name, s.Get("/Home/Cart"));
            Assert.DoesNotContain(name, s.Get("/Home/WishList"));
            s.Get("/Home/MoveToWishlist?WishId=" + row);
            Assert.Contains(name, s.Get("/Home/WishList"));
            // A second MoveToWishlist on a row already in the wish list is still expected to
            // answer with a page, and following its target must show the product.
            Assert.Contains(name, s.Get(Site.Target(s.Get("/Home/MoveToWishlist?WishId=" + row))));
            s.Get("/Home/RemoveWishListItem?WishId=" + row);
            Assert.DoesNotContain(name, s.Get("/Home/WishList"));
        }

        [Fact]
        public void J9_AddressesAreAddedUpdatedAndDeleted()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            string house = Db.Unique("House");
            s.Post("/Home/AddNewAddress", "HouseNo", house, "Locality", "Baner", "City", "Pune", "District", "Pune", "Pincode", "411045");
            Assert.Contains(house, s.Get("/Home/AllUserAddress"));
            // AddPk is read back by the unique house number, because the update and delete actions
            // take the key rather than the text.
            long id = (long)Value("SELECT AddPk FROM Tbl_Address WHERE HouseNo = @p0", house);
            Assert.Contains(house, s.Get("/Home/UpdateUserAddress?AddId=" + id));
            // The update posts AddPk together with every field, changing only HouseNo to the
            // unique text plus B.
            s.Post("/Home/UpdateUserAddress", "AddPk", id, "HouseNo", house + "B", "Locality", "Baner", "City", "Pune", "District", "Pune", "Pincode", "411045");
            Assert.Contains(house + "B", s.Get("/Home/AllUserAddress"));
            s.Get("/Home/DeleteUserAddress?AddId=" + id);
            // The original unique house text is a prefix of the updated one, so its absence also
            // shows the updated address is gone.
            Assert.DoesNotContain(house, s.Get("/Home/AllUserAddress"));
        }

        [Fact]
        public void J10_CashOnDeliveryWithoutCouponOrdersTheCartWithTax()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            int p = Db.Product(Db.Unique("Order item"), price: 100);
            int dropped = Db.Product(Db.Unique("Dropped item"));
            AddToCart(s, p, 2);
            AddToCart(s, dropped, 1);
            // Removing the second product at checkout leaves only the priced product to order,
            // which is why exactly one order row is expected below.
            s.Get("/Home/RemoveCheckoutItem?CartId=" + CartRow(uid, dropped));
            Assert.Contains("name=\"Addrs\"", s.Get("/Home/OrderSummary"));
            // Choosing "Others" with full address fields stores this new address on the order; the
            // tax check below filters on HouseNo 7B for that reason.
            s.Post("/Home/OrderSummary", "Addrs", "Others", "HouseNo", "7B", "Locality", "Camp", "City", "Pune", "District", "Pune", "Pincode", "411002");
            Assert.Contains("Thankyou", s.Post("/Home/UserPayment", "paymentType", "Cash on Delivery"));
            Assert.Equal(1L, Value("SELECT COUNT(*) FROM Tbl_Order WHERE UserFk = @p0", uid));
            // The expected 36.0 is 18% of the 2 × 100 line total; the exact double is needed
            // because Assert.Equal compares the boxed values.
            Assert.Equal(36.0, Value("SELECT ProductTaxPrice FROM Tbl_Order WHERE UserFk = @p0 AND ProductFk = @p1 AND HouseNo = '7B'", uid, p));
            // After payment, the cart row remains in place but is flagged as ordered.
            Assert.Equal(true, Value("SELECT IsOrdered FROM Tbl_CartAndWishList WHERE CartWishPk = @p0", CartRow(uid, p)));
        }

        [Fact]
        public void J11_ReferralIsStored()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            string name = Db.Unique("Friend");
            s.Post("/Home/Referral", "Name", name, "PhoneNo", "98");
            // The referral row must carry the UID of the customer who submitted it, cast to long
            // to match the scalar's type.
            Assert.Equal((long)uid, Value("SELECT UserFk FROM Tbl_Referral WHERE Name = @p0", name));
        }

        [Fact]
        public void J12_MyOrdersRateReviewReturnAndCancel()
        {
            var s = Site.Customer();
            string name = Db.Unique("Ordered");
            int p = Db.Product(name, price: 200);
            // The order has two lines, 2 × 200 and 1 × 150, so the expected page total below is
            // 400 + 150 = 550.
            int no = s.Order(p, 2, Db.Product(Db.Unique("Ordered"), price: 150), 1);
            Assert.Contains("OrderNo=" + no, s.Get("/Home/MyOrder"));
            string page = s.Get("/Home/Orders?OrderNo=" + no);
            Assert.Contains(name, page);
            Assert.Contains("Total 550 ", page);
            // The token is read for this order and sent with each protected post below; the Review
            // post without it is expected to throw.
            string token = s.Token(no);
            s.Post("/Home/StarRating", "Rating", 4, "ProductFk", p, "OrderNo", no, "__RequestVerificationToken", token);
            s.Post("/Home/Review", "OrderId", no, "ProductId", p, "Feedback", "Sweet", "__RequestVerificationToken", token);
            // A GET with a rating of 1 must not overwrite the rating of 4 posted above, as the
            // Return|4 check shows; TryGet lets the request fail without failing the test.
            s.TryGet("/Home/StarRating?Rating=1&ProductFk=" + p + "&OrderNo=" + no);
            Assert.ThrowsAny<Exception>(() => s.Post("/Home/Review", "OrderId", no, "ProductId", p, "Feedback", "Sour"));
            Assert.Contains("Sweet", s.Post("/Home/GetReview", "OrderId", no, "ProductId", p));
            s.Post("/Home/ProductReturn", "OrderId", no, "ProductId", p, "Reasion", "Broken", "returnp", "Retrun Product", "__RequestVerificationToken", token);
            // The concatenation checks status and rating in one scalar: the return sets the status
            // to Return, and the rating stays at 4.
            Assert.Equal("Return|4", Value("SELECT OrderStatus || '|' || Rating FROM Tbl_Order WHERE OrderNo = @p0 AND ProductFk = @p1", no, p));
            s.Get("/Home/CancelOrder?OrderNo=" + no);
            Assert.Equal("Cancel", Value("SELECT OrderStatus FROM Tbl_Order WHERE OrderNo = @p0", no));
        }

        [Fact]
        public void J13_ComplaintIsRegisteredAndClosedWithItsOtp()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            // The order is inserted directly through the Order helper, so the complaint page has
            // an order of this customer to complain about.
            int no = Order(uid, Db.Product(Db.Unique("Complained")));
            string fault = Db.Unique("Fault");
            // An active fault row of type Admin is needed for the fault to appear as a choice on
            // the complaint page.
            Db.Insert("INSERT INTO Tbl_Add_Fault (faultDes, IsActive, MasterType) VALUES (@p0, 1, 'Admin')", fault);
            Assert.Contains(fault, s.Get("/Home/OrderComplain?OrderNo=" + no));
            long pk = (long)Value("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0", no);
            Assert.Contains("Success", s.Post("/Home/SaveCommonComplain", "fault", fault, "desc", "Cracked", "orderPk", pk, "ReplaceQntt", 1, "orderNo", no));
            long complaint = (long)Value("SELECT Complain_Pk FROM Tbl_Register_Complain_Master WHERE ProOrderNO = @p0 AND userFk = @p1", no, uid);
            // The OTP is generated when the complaint is saved. The test reads it back, expects it
            // on the complaint page and then sends it to close the complaint.
            string otp = (string)Value("SELECT OtpOfOrder FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0", complaint);
            Assert.Contains(otp, s.Get("/Home/OrderComplain?OrderNo=" + no));
            s.Post("/Home/Close_Complain", "compk", complaint, "OTP", otp);
            Assert.Equal("Close", Value("SELECT Status FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0", complaint));
        }

        [Fact]
        public void J14_BulkOrderIsPlacedReceivedAndCompleted()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            string name = Db.Unique("Bulk");
            int p = Db.Product(name);
            // Before anything is added, finalising a bulk order leads back to /Home/BulkOrder.
            Assert.Equal("/Home/BulkOrder", Site.Target(s.Get("/Home/FinalBulkRecord")));
            int dropped = Db.Product(Db.Unique("Bulk dropped"));
            s.Post("/Home/SaveBulkOrder", "prodFk", p, "orderQntt", 100);
            s.Post("/Home/SaveBulkOrder", "prodFk", dropped, "orderQntt", 5);
            Assert.Contains(name, s.Post("/Home/All_BulkRecord"));
            object line = Value("SELECT BukProd_Pk FROM Tbl_BulkProductMaster WHERE userFk = @p0 AND prodFk = @p1", uid, dropped);
            // The same line is deleted twice; the second call must not fail the test, and only the
            // kept product may appear on the detail page.
            s.Post("/Home/DeleteBulk", "delPk", line);
            s.Post("/Home/DeleteBulk", "delPk", line);
            s.Get("/Home/FinalBulkRecord");
            // Finalising creates exactly one Pending invoice for this user, and its BulkPk drives
            // every later call.
            long bulk = (long)Value("SELECT BulkPk FROM Tbl_BulkInvoiceMaster WHERE UserPk = @p0 AND Status = 'Pending'", uid);
            Assert.Contains("bulk=" + bulk, s.Get("/Home/MyBulkOrders"));
            string detail = s.Get("/Home/BulkOrder_Detail?bulk=" + bulk);
            Assert.Contains(name, detail);
            Assert.DoesNotContain("Bulk dropped", detail);
            Assert.Contains(name, s.Post("/Home/EditBulkProduct", "blkPrd", p, "bulkFk", bulk, "userFk", uid));
            // Until the received quantity is recorded, completion must answer "not completed".
            Assert.Contains("not completed", s.Post("/Home/CompleteBulkProduct", "bulk", bulk));
            // Recording 100 received, 0 remaining and 0 to replace, against the 100 ordered, is
            // what allows the completion below to succeed.
            s.Post("/Home/BulkProduct_Update", "BukProd_Pk", Value("SELECT BukProd_Pk FROM Tbl_BulkProductMaster WHERE bulkFk = @p0 AND prodFk = @p1", bulk, p), "recieveQntt", 100, "remailQntt", 0, "ReplaceQntt", 0);
            Assert.Contains("Return Record Added", s.Post("/Home/ReturnBulkOrder"));
            Assert.Contains("Completed", s.Post("/Home/CompleteBulkProduct", "bulk", bulk));
            Assert.Equal("Complete", Value("SELECT Status FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p0", bulk));
        }

        [Fact]
        public void J15_EachStaffRoleLandsOnItsOwnDashboard()
        {
            // Role names and their expected dashboard paths alternate in one flat array, so the
            // loop below steps by two and reads the path at i + 1.
            var dashboards = new[] { "Admin", "/Admin/DashBoard", "Delivery", "/DeliveryMaster/DashBoard", "Finance Manager", "/Admin_Finance/DashBoard",
                "Inventory Manager", "/Inventory/In_DashbOard", "CRM Manager", "/Admin_CRM/DashBoard", "Admin Head", "/AdminHead/DashBoard" };
            // The sign-in page must offer the role names as choices; only one of them is checked.
            Assert.Contains("Inventory Manager", new Site().Get("/Home/AdminLogin"));
            for (int i = 0; i < dashboards.Length; i += 2)
            {
                var s = new Site();
                string target = Site.Target(s.StaffSignIn(dashboards[i]));
                Assert.Equal(dashboards[i + 1], target);
                // Each dashboard is also fetched, so that a page which throws on render fails the
                // test.
                s.Get(target);
            }
        }

        [Fact]
        public void ASecondSignUpWithTheSameEmailIsRefused()
        {
            string email = new Site().NewCustomer();
            string answer = new Site().Post("/Home/LoginAndSignUp", "Name", "Other", "mName", "O", "lName", "O", "Email", email, "Password", "x");
            Assert.Contains("Allready existed", answer);
            // The count must stay 1, so the refused sign-up did not store a second row with the
            // same email.
            Assert.Equal(1L, Value("SELECT COUNT(*) FROM Tbl_Registration WHERE Email = @p0", email));
        }

        [Fact]
        public void AWrongCustomerPasswordIsRefused()
        {
            string email = new Site().NewCustomer();
            var s = new Site();
            Assert.Equal("/Home/Login", Site.Target(s.Post("/Home/UserLogin", "Email", email, "Password", "wrong")));
            // A refused sign-in must leave the session signed out.
            Assert.DoesNotContain("/Home/UserLogout", s.Get("/"));
        }

        /// <summary>The customer orders a new product with the code typed in the coupon box; returns the order's coupon discount.</summary>
        static long CheckoutWith(Site s, string code)
        {
            // Each call orders a fresh product, so every checkout creates a new order whose
            // discount can be read on its own.
            AddToCart(s, Db.Product(Db.Unique("Promo item")), 1);
            // The newest address of the customer is used as the delivery address, and the code is
            // typed into the coupon box.
            s.Post("/Home/OrderSummary", "Addrs", Value("SELECT MAX(AddPk) FROM Tbl_Address WHERE UserFk = @p0", s.Uid), "CouponName", code);
            Assert.Contains("Thankyou", s.Post("/Home/UserPayment", "paymentType", "Cash on Delivery"));
            // The discount is read from the order with the highest OrderNo for this user, which is
            // the one just placed.
            return (long)Value("SELECT CouponDiscountPrice FROM Tbl_Order WHERE OrderNo = (SELECT MAX(OrderNo) FROM Tbl_Order WHERE UserFk = @p0)", s.Uid);
        }

        [Fact]
        public void APromoCodeGivesItsDiscountOnlyWhenAppliedAndOnlyOnce()
        {
            // The code is uppercased and stripped of spaces, and is later applied in lower case to
            // show that matching ignores case.
            string code = Db.Unique("SAVE").Replace(" ", "").ToUpper();
            Site.As("Admin").Post("/Admin/PromoCode", "PromoName", code, "PromoPrice", "20", "PromoDescription", "Festival");
            var first = Site.Customer();
            // The first customer only applies the code and never orders, which sets up the final
            // check that availing is counted per customer.
            Assert.Contains("Code is valid", first.Post("/Home/ApplyPromoCode", "PromoName", code));
            var s = Site.Customer();
            // Typing the code at checkout without applying it first gives no discount.
            Assert.Equal(0L, CheckoutWith(s, code));
            Assert.Contains("Code is valid", s.Post("/Home/ApplyPromoCode", "PromoName", code.ToLower()));
            // Once applied, the next checkout carries the full 20 given when the code was created.
            Assert.Equal(20L, CheckoutWith(s, code));
            Assert.Contains("already availed", s.Post("/Home/ApplyPromoCode", "PromoName", code));
            // After the code has been used once, it is refused, and a further checkout gets no
            // discount.
            Assert.Equal(0L, CheckoutWith(s, code));
            Assert.Contains("Code is valid", first.Post("/Home/ApplyPromoCode", "PromoName", code));
        }

        [Fact]
        public void CheckoutWithNothingPurchasableGoesBackToTheCart()
        {
            var s = new Site();
            s.NewCustomer();
            // The product has stock of 1 but 5 are put in the cart, so nothing can be bought and
            // the summary sends the customer back to the cart.
            AddToCart(s, Db.Product(Db.Unique("Scarce"), quantity: 1), 5);
            Assert.Equal("/Home/Cart", Site.Target(s.Get("/Home/OrderSummary")));
        }

        [Fact]
        public void CheckoutWithoutADefaultAddressAsksForOne()
        {
            var s = Site.Customer();
            // The query yields the customer's one address, which is deleted so that no default
            // address is left.
            s.Get("/Home/DeleteUserAddress?AddId=" + Value("SELECT AddPk FROM Tbl_Address WHERE UserFk = @p0", s.Uid));
            AddToCart(s, Db.Product(Db.Unique("No address")), 1);
            Assert.Equal("/Home/OrderSummary", Site.Target(s.Post("/Home/UserPayment", "paymentType", "Cash on Delivery")));
            Assert.Equal(0L, Value("SELECT COUNT(*) FROM Tbl_Order WHERE UserFk = @p0", s.Uid));
        }

        [Fact]
        public void SignedOutCustomerActionsAskForTheSignIn()
        {
            var s = Site.Customer();
            // The order and its token are taken while still signed in, so the posts below send
            // valid keys and a valid token, and only the missing sign-in can make them fail.
            int p = Db.Product(Db.Unique("Signed out")), no = s.Order(p, 1);
            string token = s.Token(no);
            s.Get("/Home/UserLogout");
            // Every action gets the same superset of form fields, and each one reads only the
            // fields it needs.
            foreach (var action in new[] { "StarRating", "Review", "GetReview", "ProductReturn", "SaveBulkOrder", "All_BulkRecord", "DeleteBulk", "ApplyPromoCode" })
                Assert.Contains("Login First", s.Post("/Home/" + action, "__RequestVerificationToken", token, "Rating", 1, "ProductFk", p, "OrderNo", no, "ProductId", p, "OrderId", no, "prodFk", p, "orderQntt", 1));
            foreach (var action in new[] { "UserPayment", "Referral" })
                Assert.Contains("action=\"/Home/UserLogin\"", s.Post("/Home/" + action, "paymentType", "Cash on Delivery", "Name", "Friend", "PhoneNo", "98"));
            // COALESCE turns a missing rating into an empty string, so the unchanged state reads
            // Pending||0: status Pending, no rating and no bulk rows for the user.
            Assert.Equal("Pending||0", Value("SELECT OrderStatus || '|' || COALESCE(Rating, '') || '|' || (SELECT COUNT(*) FROM Tbl_BulkProductMaster WHERE userFk = @p1) FROM Tbl_Order WHERE OrderNo = @p0", no, s.Uid));
        }

        [Fact]
        public void AnotherCustomersOrdersBulkOrdersAndComplaintsAreNotFound()
        {
            Site a = Site.Customer(), b = Site.Customer();
            string name = Db.Unique("Owned");
            // Every record belongs to customer a; customer b then tries to read or change each
            // one.
            int p = Db.Product(name), no = a.Order(p, 1), bulk = a.BulkOrder(p, 10);
            object line = Value("SELECT BukProd_Pk FROM Tbl_BulkProductMaster WHERE bulkFk = @p0", bulk), orderPk = Value("SELECT OrderPk FROM Tbl_Order WHERE OrderNo = @p0", no);
            Assert.DoesNotContain(name, b.Post("/Home/EditBulkProduct", "blkPrd", p, "bulkFk", bulk, "userFk", a.Uid));
            Assert.DoesNotContain(name, b.Post("/Home/EditBulkProduct", "blkPrd", p, "OrderNo", no, "userFk", a.Uid));
            // Customer b's update of a's line with 99 received must be ignored; the final check
            // expects the 10 that a records below.
            b.Post("/Home/BulkProduct_Update", "BukProd_Pk", line, "recieveQntt", 99, "remailQntt", 0, "ReplaceQntt", 2, "fault", "Torn");
            b.Post("/Home/SaveCommonComplain", "fault", "Torn", "desc", "Leaks", "orderPk", orderPk, "ReplaceQntt", 1, "orderNo", no);
            b.Post("/Home/CompleteBulkProduct", "bulk", bulk);
            // With no fault ticked, the customer's own complaints are still registered.
            Assert.Contains("Record Update", a.Post("/Home/BulkProduct_Update", "BukProd_Pk", line, "recieveQntt", 10, "remailQntt", 0, "ReplaceQntt", 1));
            Assert.Contains("Success", a.Post("/Home/SaveCommonComplain", "desc", "Leaks", "orderPk", orderPk, "ReplaceQntt", 1, "orderNo", no));
            foreach (var page in new[] { "/Home/OrderComplain?OrderNo=", "/Home/Orders?OrderNo=" })
                Assert.DoesNotContain(name, b.Get(page + no));
            // The expected 10|Pending|2 is a's own received quantity, the invoice status left
            // unchanged by b's completion, and exactly two complaints for a, one from each of a's
            // two calls above.
            Assert.Equal("10|Pending|2", Value("SELECT recieveQntt || '|' || (SELECT Status FROM Tbl_BulkInvoiceMaster WHERE BulkPk = @p1) || '|' || (SELECT COUNT(*) FROM Tbl_Register_Complain_Master WHERE userFk = @p2) FROM Tbl_BulkProductMaster WHERE BukProd_Pk = @p0", line, bulk, a.Uid));
        }

        [Fact]
        public void CloseComplainWithAWrongOtpLeavesTheComplaintOpen()
        {
            var s = new Site();
            int uid = Uid(s.NewCustomer());
            // The complaint is inserted directly with a known OTP, so the test can send a
            // different one.
            int pk = Db.Insert("INSERT INTO Tbl_Register_Complain_Master (userFk, Status, IsAsctive, OtpOfOrder, ComplainDate) VALUES (@p0, 'Pending', 1, '123456', @p1)", uid, System.DateTime.Now);
            Assert.Contains("Error", s.Post("/Home/Close_Complain", "compk", pk, "OTP", "654321"));
            Assert.Equal("Pending", Value("SELECT Status FROM Tbl_Register_Complain_Master WHERE Complain_Pk = @p0", pk));
        }
    }
}
