/*
 * Wishlist, cart and checkout actions for the logged-in user. Each item is one Tbl_CartAndWishList
 * row, and the actions switch its IsWish and IsCart flags on or off instead of deleting it. The
 * user comes from the Session "Email" and "UID" keys through SessionUserId, which replaces any
 * UserId sent by the client. Actions that change data answer with a script that shows an alert and
 * redirects. Checkout runs from GET OrderSummary to POST OrderSummary, which chooses the default
 * address and puts the coupon in TempData, and then to UserPayment.
 */
using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Net.WebSockets;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using ZXing;

namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        /// <summary>
        /// Shows the user's wishlist, or sends visitors who are not logged in to Login.
        /// </summary>
        [HttpGet]
        public ActionResult WishList()
        {
            if(Session["Email"]!=null)
            {
                // Assumes "UID" is set whenever "Email" is.
                int UserId = Convert.ToInt32(Session["UID"].ToString());

                // Filters in the database, then sorts in memory by CartWishPk descending, so the
                // newest entries come first.
                var WishListData = db.View_CartAndWishList.Where(x => x.IsWish == true && x.UserFk == UserId).ToList().OrderByDescending(x => x.CartWishPk);

                ViewBag.WishListData = WishListData;

                // Counts the in-memory list that was just sorted; the database is not queried
                // again.
                ViewBag.NoOfWishListProduct = WishListData.Count();

                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        /// <summary>
        /// Takes an item off the wishlist by clearing IsWish; the row and its IsCart flag stay as
        /// they are.
        /// </summary>
        public ActionResult RemoveWishListItem(int? WishId, int? UserId)
        {
            // The client's UserId is ignored, so only rows owned by the session user can match.
            UserId = SessionUserId();
            // A null WishId makes the lifted comparison false, so null and non-positive ids both
            // reach "Item not found".
            if (WishId > 0 && WishId != null)
            {
                var getitem = db.Tbl_CartAndWishList.Where(x => x.CartWishPk == WishId && x.IsWish == true && x.UserFk == UserId).FirstOrDefault();

                if (getitem != null)
                {
                    getitem.IsWish = false;
                    db.SaveChanges();
                    return Content("<script>alert('Item remove from the wish list');window.location.href='/Home/WishList';</script>");
                }
                else
                {
                    return Content("<script>alert('Item not remove from the wish list');window.location.href='/Home/WishList';</script>");
                }
            }
            else
            {
                return Content("<script>alert('Item not found!');window.location.href='/Home/WishList';</script>");
            }
        }

        /// <summary>
        /// Moves a wishlist row into the cart by setting IsCart and clearing IsWish on the same
        /// row.
        /// </summary>
        public ActionResult MoveTocart(int? WishId, int? UserId)
        {
            UserId = SessionUserId();
            if(WishId>0&& WishId!=null)
            {
                // Loads the whole table into memory before filtering. Because it looks at the same
                // CartWishPk, "duplicate" here means this row is already flagged as in the cart.
                var duplicateitems = db.Tbl_CartAndWishList.ToList().Where(x => x.IsCart == true && x.UserFk == UserId && x.CartWishPk == WishId).ToList();

                if(duplicateitems.Count==0)
                {
                    // Succeeds only if the row is still on the wishlist and belongs to the session
                    // user.
                    var getitem = db.Tbl_CartAndWishList.ToList().Where(x => x.CartWishPk == WishId && x.IsWish == true && x.UserFk==UserId).FirstOrDefault();

                    if(getitem!=null)
                    {
                        getitem.IsWish = false;
                        getitem.IsCart = true;
                        db.SaveChanges();
                        return Content("<script>alert('Record Added ...');window.location.href='/Home/WishList';</script>");
                    }
                    else
                    {
                        return Content("<script>alert('Item not remove from the wish list');window.location.href='/Home/WishList';</script>");
                    }
                }
                else
                {
                    return Content("<script>alert(' Product already exist in your cart !!!');window.location.href='/Home/WishList';</script>");
                }
            }
            else
            {
                return Content("<script>alert('Item not found !!!');window.location.href='/Home/WishList';</script>");
            }
        }

        /// <summary>
        /// Puts a cart row on the wishlist. Success redirects to WishList; every other outcome
        /// redirects to Cart.
        /// </summary>
        public ActionResult MoveToWishlist(int? WishId ,int? UserId)
        {
            UserId = SessionUserId();
            if(WishId>0 && WishId!=null)
            {
                // A match means this exact row already has IsWish set.
                var duplicatecount = db.Tbl_CartAndWishList.ToList().Where(x =>x.IsWish==true && x.UserFk ==UserId && x.CartWishPk == WishId).ToList();

                if(duplicatecount.Count==0)
                {
                    var checkexist = db.Tbl_CartAndWishList.ToList().Where(x => x.CartWishPk == WishId && x.IsCart==true && x.UserFk==UserId).FirstOrDefault();

                    if(checkexist!=null)
                    {
                        // IsCart stays true, so afterwards the row shows up in both the wishlist
                        // and the cart.
                        checkexist.IsWish =true;
                        checkexist.IsCart = true;
                        db.SaveChanges();
                        return Content("<script>alert('Record Added ...');window.location.href='/Home/WishList';</script>");
                    }
                    else
                    {
                        return Content("<script>alert('Item not remove from the wish list');window.location.href='/Home/Cart';</script>");
                    }
                }
                else
                {
                    return Content("<script>alert(' Product already exist in your Wishlist !!!');window.location.href='/Home/Cart';</script>");
                }
            }
            else
            {
                return Content("<script>alert('Item not found !!!');window.location.href='/Home/Cart';</script>");
            }
        }


        /// <summary>
        /// Takes an item out of the cart by clearing IsCart; the row remains in the table.
        /// </summary>
        public ActionResult RemoveCartItem(int? CartId, int? UserId)
        {
            UserId = SessionUserId();

            if (CartId > 0 && CartId != null)
            {
                var getitem = db.Tbl_CartAndWishList.Where(x => x.CartWishPk == CartId && x.IsCart == true && x.UserFk == UserId).FirstOrDefault();

                if (getitem != null)
                {
                    getitem.IsCart = false;
                    db.SaveChanges();
                    return Content("<script>alert('Item remove from the cart');window.location.href='/Home/Cart';</script>");
                }
                else
                {
                    return Content("<script>alert('Item not remove from the cart');window.location.href='/Home/Cart';</script>");
                }
            }
            else
            {
                // An invalid CartId redirects to WishList, while the other outcomes return to
                // Cart.
                return Content("<script>alert('Item not found!');window.location.href='/Home/WishList';</script>");
            }

        }

        /// <summary>
        /// Gets checkout ready: lists the cart items that can be bought and the user's active
        /// delivery addresses.
        /// </summary>
        [HttpGet]
        public ActionResult OrderSummary()
        {
            if (Session["Email"] != null)
            {
                int UserId = Convert.ToInt32(Session["UID"].ToString());

                // Keeps only items that are in stock and whose quantity stock can cover. For
                // example, Quantity 3 with TotalNoOfProduct 2 is left out, while Quantity 2 with
                // TotalNoOfProduct 2 is kept.
                var CartData = db.View_CartAndWishList.Where(x => x.IsCart == true && x.UserFk == UserId && x.TotalNoOfProduct > 0 && x.Quantity <= x.TotalNoOfProduct).ToList().OrderByDescending(x => x.CartWishPk);

                ViewBag.CartData = CartData;

                ViewBag.NoOfCardProduct = CartData.Count();

                int Count = CartData.Count();

                // Active addresses are sorted newest first by AddPk.
                var getData = db.Tbl_Address.Where(x => x.IsActive == true && x.UserFk == UserId).ToList().OrderByDescending(x => x.AddPk);

                ViewBag.DeliveryAddressList = getData;

                // If no cart item passes the stock filter, the user is sent back to Cart even
                // though addresses were already loaded.
                if (Count == 0)
                {
                    return  Content("<script>alert('No product is available in your cart. Add product from wishlist ...');window.location.href='/Home/Cart'</script>");
                }
                else
                {
                    return View();
                }

               
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        /// <summary>
        /// Handles the submitted checkout form. Addrs is either "Others", meaning a new address is
        /// in the bound model, or the AddPk of a saved address as text.
        /// </summary>
        public ActionResult OrderSummary(Tbl_Address add,string Addrs, string CouponName)
        {
            if (Session["Email"] != null)
            {
                int UserId = Convert.ToInt32(Session["UID"].ToString());


                // The current default is cleared first, so at most one address ends up marked as
                // default.
                var defaultAddress = db.Tbl_Address.Where(x => x.IsDefault == true && x.IsActive == true && x.UserFk == UserId).FirstOrDefault();

                if (defaultAddress != null)
                {
                    defaultAddress.IsDefault = false;
                    db.SaveChanges();
                }

                // Convert.ToInt32 turns a null Addrs into 0, which matches no address. Text that
                // is not a number throws FormatException.
                if (Addrs != "Others")
                {
                    int AddPk = Convert.ToInt32(Addrs);

                    // Because of the IsDefault == false filter, choosing the address that was just
                    // un-defaulted still works. If nothing matches, the user is left with no
                    // default address but is redirected anyway.
                    var setAddress = db.Tbl_Address.Where(x => x.IsActive == true && x.IsDefault == false && x.UserFk == UserId && x.AddPk == AddPk).FirstOrDefault();

                    if (setAddress != null)
                    {
                        setAddress.IsDefault = true;
                        db.SaveChanges();
                    }

                    // TempData carries the coupon name to the next request, which is UserPayment.
                    TempData["Coupon"] = CouponName;
                    return RedirectToAction("UserPayment", "Home");

                }
                else
                {

                    // Copies only the address fields from the bound model. The owner, flags and
                    // creation date are set here, so the values posted by the client are not used
                    // for them.
                    Tbl_Address address = new Tbl_Address();
                    address.UserFk = UserId;
                    address.HouseNo = add.HouseNo;
                    address.Locality = add.Locality;
                    address.District = add.District;
                    address.City = add.City;
                    address.Pincode = add.Pincode;
                    address.IsDefault = true;
                    address.IsActive = true;
                    address.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                    db.Tbl_Address.Add(address);
                    db.SaveChanges();
                    TempData["Coupon"] = CouponName;
                    return RedirectToAction("UserPayment", "Home");
                }
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
            
        }

        /// <summary>
        /// Like RemoveCartItem, it clears IsCart, but it always redirects back to OrderSummary.
        /// </summary>
        public ActionResult RemoveCheckoutItem(int? CartId, int? UserId)
        {
            UserId = SessionUserId();

            if (CartId > 0 && CartId != null)
            {
                var getitem = db.Tbl_CartAndWishList.Where(x => x.CartWishPk == CartId && x.IsCart == true && x.UserFk == UserId).FirstOrDefault();

                if (getitem != null)
                {
                    getitem.IsCart = false;
                    db.SaveChanges();
                    return Content("<script>alert('Item remove from the checkout item');window.location.href='/Home/OrderSummary';</script>");
                }
                else
                {
                    return Content("<script>alert('Item not remove from checkout item');window.location.href='/Home/OrderSummary';</script>");
                }
            }
            else
            {
                return Content("<script>alert('Item not found!');window.location.href='/Home/OrderSummary';</script>");
            }

        }

        /// <summary>
        /// Shows the payment page to logged-in users.
        /// </summary>
        [HttpGet]
        public ActionResult UserPayment()
        {

            if (Session["Email"] != null)
            {
                var getCoupon = TempData["Coupon"];

                // Reading TempData marks the value for removal; writing it back keeps the coupon
                // for the request after this one.
                TempData["Coupon"] = getCoupon;

                return View();

            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
           
        }

        /// <summary>
        /// Returns the logged-in user's id, or null if either session key is missing, so callers'
        /// queries match nothing for anonymous requests.
        /// </summary>
        private int? SessionUserId()
        {
            if (Session["Email"] == null || Session["UID"] == null)
            {
                return null;
            }
            return Convert.ToInt32(Session["UID"].ToString());
        }


    }
}
