/*
 * Handles a signed-in shopper's checkout, cart quantity changes, delivery addresses, referrals and
 * promo codes, with the session keys "Email" and "UID" standing for the logged-in user.
 * ApplyPromoCode records an unused usage row for a user and promo. UserPayment only honours a
 * coupon named in TempData when such an unused row exists, and after a cash order it marks that
 * row as used. Addresses are soft-deleted through IsActive, and checkout reads only the user's
 * IsDefault address. Most actions answer with an inline script that shows an alert and redirects,
 * not with a view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        /// <summary>
        /// Returns 0 when "UID" is missing or not numeric, because Convert.ToString gives an empty
        /// string for a null session value and TryParse then fails.
        /// </summary>
        private int CurrentUserId()
        {
            int id;
            return int.TryParse(Convert.ToString(Session["UID"]), out id) ? id : 0;
        }

        [HttpPost]
        public ActionResult UserPayment(string paymentType, Tbl_Order order)
        {
            if (Session["Email"] == null)
            {
                return RedirectToAction("Login", "Home");
            }
            // The user id is parsed here only after the Email check; this relies on "UID" being
            // set whenever "Email" is.
            int UserId = int.Parse(Session["UID"].ToString());
            // Reading TempData marks the coupon entry for removal after this request.
            string CouponName = TempData["Coupon"]?.ToString();

            Tbl_Order btc = new Tbl_Order();
            // Keeps only cart rows whose product is in stock and whose quantity does not exceed
            // that stock, newest row first; rows failing the check are silently left out of the
            // order.
            var CartData = db.View_CartAndWishList.Where(x => x.IsCart == true && x.UserFk == UserId && x.TotalNoOfProduct > 0 && x.Quantity <= x.TotalNoOfProduct).ToList().OrderByDescending(x => x.CartWishPk);
            // Loads every user's cart rows; the row for each ordered item is found in memory in
            // the loop below.
            List<Tbl_CartAndWishList> CartList = db.Tbl_CartAndWishList.Where(x => x.IsCart == true).ToList();
            List<Tbl_UsePromoCode> UsePromoCodeList = db.Tbl_UsePromoCode.Where(x => x.IsActive == true).ToList();
            Tbl_Address UserAddress = db.Tbl_Address.Where(x => x.IsDefault == true && x.UserFk == UserId).FirstOrDefault();
            Tbl_PromoCode promo = db.Tbl_PromoCode.Where(x => x.IsActive == true && x.PromoName == CouponName).FirstOrDefault();
            int promoPrice = 0;
            int PromoPk = 0;
            // The discount applies only if ApplyPromoCode has already created an unused usage row
            // for this user and promo; a typed coupon without that row gives no discount.
            if (promo != null && UsePromoCodeList.Any(x => x.IsUsePromo == false && x.PromoFk == promo.PromoPk && x.UserFk == UserId))
            {
                promoPrice = int.Parse(promo.PromoPrice.ToString());
                PromoPk = promo.PromoPk;
            }

            // Orders continue from the highest existing OrderNo, so a table holding 1057 as its
            // highest gives 1058, and an empty table starts at 1000. Every line of this checkout
            // shares the number.
            int OrderInvoice = db.Tbl_Order.Max(x => x.OrderNo) != null ? Convert.ToInt32(db.Tbl_Order.Max(x => x.OrderNo)) + 1 : 1000;
            // Cash on delivery needs a default address, because the address fields are copied onto
            // each order row below.
            if (paymentType == "Cash on Delivery" && UserAddress == null)
            {
                return Content("<script>alert('Please choose a delivery address');window.location.href='/Home/OrderSummary'</script>");
            }
            if (paymentType == "Cash on Delivery")
            {
                foreach (var item in CartData)
                {
                    // Worked example: Price 500 with Discount 10 gives 500 - 50 = 450, and
                    // Quantity 2 makes 900. At the 18% GST rate recorded below, the tax is 162.
                    var tempPrice = item.Price - (item.Price * item.Discount / 100);
                    var tempPrice1 = Convert.ToDouble(tempPrice * item.Quantity);
                    double tax = tempPrice1 * 0.18;

                    btc.UserFk = UserId;
                    btc.OrderNo = OrderInvoice;

                    btc.ProductFk = item.ProductFk;
                    // The undiscounted unit price is stored, while the tax above is worked out on
                    // the discounted line total.
                    btc.ProductPrice = item.Price;
                    btc.ProductTaxPrice = tax;

                    btc.CouponCodeName = CouponName;
                    // The whole coupon amount is written on every line of the order, not split
                    // between the lines.
                    btc.CouponDiscountPrice = promoPrice;
                    btc.PaymentStatus = "Pending";
                    btc.PaymentMethod = "Cash";

                    btc.OrderDate = Convert.ToDateTime(DateTime.Now,cult);
                    btc.HouseNo = UserAddress.HouseNo;
                    btc.Locality = UserAddress.Locality;
                    btc.Disctrict = UserAddress.District;
                    btc.City = UserAddress.City;
                    btc.Pincode = UserAddress.Pincode;
                    btc.OrderStatus = "Pending";
                    btc.TaxPersent = 18;
                    btc.TaxtType = "GST";
                    btc.IsSeen = false;
                    btc.OrderQuantity = item.Quantity;
                    db.Tbl_Order.Add(btc);
                    // Each line is saved on its own, so a failure part way through leaves the
                    // earlier lines stored.
                    db.SaveChanges();

                    var UserRemoveProduct = CartList.Where(x => x.IsCart == true && x.UserFk == UserId && x.CartWishPk == item.CartWishPk).FirstOrDefault();

                    if (UserRemoveProduct != null)
                    {
                        // Clearing IsCart takes the row out of the cart filters used at checkout
                        // and by the quantity actions, and IsOrdered records that it was bought.
                        UserRemoveProduct.IsCart = false;
                        UserRemoveProduct.IsOrdered = true;
                        db.SaveChanges();
                    }
                }

                // Marks the usage row as used after all lines are saved, so ApplyPromoCode will
                // later report the offer as already availed.
                if (PromoPk > 0)
                {
                    var UsePromo = UsePromoCodeList.Where(x => x.IsActive == true && x.IsUsePromo == false && x.PromoFk == PromoPk && x.UserFk == UserId).FirstOrDefault();
                    UsePromo.IsUsePromo = true;
                    db.SaveChanges();
                }
                // The script is written straight into the response ahead of the view returned
                // below. Other payment types skip all processing and only return the view.
                Response.Write("<script>alert('Thankyou for shopping with us you product will be delivered withen 24 hours.');window.location.href='/Home/Index'</script>");
            }
            else
            {
            }
            return View();
        }

        [HttpPost]
        public ActionResult CartQuantityPlus(Tbl_CartAndWishList obj)
        {
            // Stock comes from the cart view's TotalNoOfProduct for the same cart row, scoped to
            // the current user.
            int UserId = CurrentUserId();
            Tbl_CartAndWishList presentQuantity = db.Tbl_CartAndWishList.Where(x => x.CartWishPk == obj.CartWishPk && x.IsCart == true && x.UserFk == UserId).FirstOrDefault();
            var TotalQuantity = db.View_CartAndWishList.Where(x => x.IsCart == true && x.CartWishPk == obj.CartWishPk && x.UserFk == UserId).FirstOrDefault().TotalNoOfProduct;
            if (presentQuantity != null)
            {
                // Quantity rises by one only while it stays below stock. With stock 5, a quantity
                // of 4 becomes 5, and a further request gets the alert.
                if (presentQuantity.Quantity < TotalQuantity)
                {
                    presentQuantity.Quantity = presentQuantity.Quantity + 1;
                    db.SaveChanges();
                }
                else
                {
                    return Content("<script>alert('Sorry! will have not increes this product');window.location.href='/Home/OrderSummary'</script>");
                }
            }
            // Echoes the posted object, not the updated row, so the caller gets no new quantity
            // back.
            return Json(obj);
        }

        [HttpPost]
        public ActionResult CartQuantityMinus(Tbl_CartAndWishList obj)
        {
            int UserId = CurrentUserId();
            Tbl_CartAndWishList presentQuantity = db.Tbl_CartAndWishList.Where(x => x.CartWishPk == obj.CartWishPk && x.IsCart == true && x.UserFk == UserId).FirstOrDefault();
            // Quantity never drops below 1 here; removing the item is left to other actions.
            if (presentQuantity.Quantity > 1)
            {
                presentQuantity.Quantity = presentQuantity.Quantity - 1;
                db.SaveChanges();
            }
            return Json(obj);
        }

        // ==================ADDRESS==================
        public ActionResult AllUserAddress()
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                // Only active addresses are listed, so soft-deleted ones stay hidden, newest
                // first.
                var addresses = db.Tbl_Address.Where(x => x.IsActive == true && x.UserFk == UserId).ToList().OrderByDescending(x => x.AddPk);
                ViewBag.Addresses = addresses;
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        public ActionResult DeleteUserAddress(int? AddId)
        {
            if (Session["Email"] != null)
            {
                // A null AddId makes this lifted comparison false, so a missing id goes to the
                // "Item not found" branch.
                if (AddId > 0)
                {
                    int UserId = CurrentUserId();
                    // Matching on UserFk means a user can only remove their own address; any other
                    // id takes the "not remove" branch.
                    var UserAdd = db.Tbl_Address.Where(x => x.AddPk == AddId && x.IsActive == true && x.UserFk == UserId).FirstOrDefault();
                    if (UserAdd != null)
                    {
                        UserAdd.IsActive = false;
                        // Clearing IsDefault as well matters because UserPayment picks the
                        // delivery address by IsDefault and the current user alone, without
                        // checking IsActive.
                        UserAdd.IsDefault = false;
                        db.SaveChanges();
                        return Content("<script>alert('Address Remove');window.location.href='/Home/AllUserAddress';</script>");
                    }
                    else
                    {
                        return Content("<script>alert('Address not remove');window.location.href='/Home/AllUserAddress';</script>");
                    }
                }
                else
                {
                    return Content("<script>alert('Item not found!');window.location.href='/Home/OrderSummary';</script>");
                }
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        [HttpGet]
        public ActionResult AddNewAddress()
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        /// <summary>
        /// Copies only the address fields from the posted model, while the owner, flags and
        /// creation date are set here. New addresses are never the default, so choosing one for
        /// checkout happens elsewhere.
        /// </summary>
        public ActionResult AddNewAddress(Tbl_Address add)
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                Tbl_Address UserAdd = new Tbl_Address();
                if (UserId > 0)
                {
                    UserAdd.UserFk = UserId;
                    UserAdd.District = add.District;
                    UserAdd.City = add.City;
                    UserAdd.Pincode = add.Pincode;
                    UserAdd.HouseNo = add.HouseNo;
                    UserAdd.Locality = add.Locality;
                    UserAdd.IsActive = true;
                    UserAdd.IsDefault = false;
                    UserAdd.CreatedDate = Convert.ToDateTime(DateTime.Now,cult);

                    db.Tbl_Address.Add(UserAdd);
                    db.SaveChanges();

                    return Content("<script>alert('Addrees Added');window.location.href='/Home/AllUserAddress';</script>");
                }
                else
                {
                    return Content("<script>alert('Addrees Not Added');window.location.href='/Home/AllUserAddress';</script>");
                }
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        [HttpGet]
        public ActionResult UpdateUserAddress(int? AddId)
        {
            if (Session["Email"] != null)
            {
                int UserId = CurrentUserId();
                // ViewBag.UserAddress is null when the id is missing, inactive or owned by someone
                // else, and the view must handle that.
                var UserAdd = db.Tbl_Address.Where(x => x.AddPk == AddId && x.IsActive == true && x.UserFk == UserId).FirstOrDefault();
                ViewBag.UserAddress = UserAdd;
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }
        [HttpPost]
        public ActionResult UpdateUserAddress(string AddPk, Tbl_Address add)
        {
            // Convert.ToInt32 gives 0 for a null AddPk, and a string that is not numeric throws.
            int AddressId = Convert.ToInt32(AddPk);
            int UserId = CurrentUserId();
            // The lookup is scoped to the current user, so an update can only change that user's
            // active address. Only the five address fields change; flags and ownership are left
            // alone.
            var UserAdd = db.Tbl_Address.Where(x => x.AddPk == AddressId && x.IsActive == true && x.UserFk == UserId).FirstOrDefault();

            if (UserAdd != null)
            {
                UserAdd.District = add.District;
                UserAdd.City = add.City;
                UserAdd.Pincode = add.Pincode;
                UserAdd.HouseNo = add.HouseNo;
                UserAdd.Locality = add.Locality;
                db.SaveChanges();
                return Content("<script>alert('Address updated');window.location.href='/Home/AllUserAddress'</script>");
            }
            else
            {
                return Content("<script>alert('Address not updated');window.location.href='/Home/AllUserAddress'</script>");
            }
        }

        [HttpGet]
        public ActionResult Referral()
        {
            if (Session["Email"] != null)
            {
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        [HttpPost]
        public ActionResult Referral(Tbl_Referral re)
        {
            if (Session["Email"] == null)
            {
                return RedirectToAction("Login", "Home");
            }
            Tbl_Referral refe = new Tbl_Referral();
            int UserId = int.Parse(Session["UID"].ToString());
            // Both Name and PhoneNo must be present; an empty string still passes this null check.
            if (re.Name != null && re.PhoneNo != null)
            {
                refe.UserFk = UserId;
                refe.Name = re.Name;
                refe.PhoneNo = re.PhoneNo;
                refe.CreatedDate = Convert.ToDateTime(DateTime.Now,cult);
                refe.IsActive = true;
                db.Tbl_Referral.Add(refe);
                db.SaveChanges();
                return Content("<script>alert('Your referal successfully send!');window.location.href='/Home/Index'</script>");
            }
            else
            {
                return Content("<script>alert('Your referal not send!');window.location.href='/Home/Index'</script>");
            }

        }
        //-------------Apply promo code ------------
        public JsonResult ApplyPromoCode(string PromoName)
        {
            if (Session["Email"] == null)
            {
                // The same JSON shape is kept for callers who are not logged in, with the message
                // under key "a".
                return Json(new { a = "PLease Login First !!!" }, JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            List<Tbl_PromoCode> promoCodes = db.Tbl_PromoCode.Where(x => x.IsActive == true).ToList();
            string message = "";
            // The input is uppercased before comparing, so a stored name only matches if it is
            // itself uppercase.
            Tbl_PromoCode Promo = promoCodes.Where(x => x.IsActive == true && x.PromoName == PromoName.ToUpper()).FirstOrDefault();

            if (Promo != null)
            {
                // There is at most one usage row per user and promo in practice, since one is only
                // created here when none is found.
                var UsePromoCodeUser = db.Tbl_UsePromoCode.Where(x => x.PromoFk == Promo.PromoPk && x.UserFk == UserId).FirstOrDefault();
                if (UsePromoCodeUser != null)
                {
                    // A row already flagged by a cash checkout means the code was spent, and the
                    // promo details are still returned under "v".
                    if (UsePromoCodeUser.IsUsePromo == true)
                    {
                        message = "Sorry, you have already availed this offer!";
                        var obj = new
                        {
                            a = message,
                            v = Promo
                        };
                        return Json(obj, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        message = "Code is valid!";
                        var obj = new
                        {
                            a = message,
                            v = Promo
                        };
                        return Json(obj, JsonRequestBehavior.AllowGet);
                    }
                }
                //---------One time use promo code---------
                else
                {
                    // First use creates an unused usage row, which is the row UserPayment later
                    // requires before it applies the discount and then flags it as used.
                    Tbl_UsePromoCode UseProCode = new Tbl_UsePromoCode();
                    UseProCode.UserFk = UserId;
                    UseProCode.PromoFk = Promo.PromoPk;
                    UseProCode.IsUsePromo = false;
                    UseProCode.CreatedDate = Convert.ToDateTime(DateTime.Now,cult);
                    UseProCode.IsActive = true;
                    db.Tbl_UsePromoCode.Add(UseProCode);
                    db.SaveChanges();

                    message = "Code is valid!";
                    var obj = new
                    {
                        a = message,
                        v = Promo
                    };
                    return Json(obj, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                // An unknown or inactive code returns only the message, with no "v" key.
                message = "Code is not valid!";
                var obj = new
                {
                    a = message
                };
                return Json(obj, JsonRequestBehavior.AllowGet);
            }
        }   
    }
}
