/*
 * Serves the storefront's category and product pages, the signed-in user's profile, and the cart
 * and wish-list actions, all through the shared db context. The product and profile pages call
 * Master first, so the layout's category list is in ViewBag before their own data is added.
 * Signed-in state comes from Session: a non-null "Email" gates access, and "UID" supplies the user
 * key for every lookup and insert. Cart and wish-list entries share one table, with IsCart, IsWish
 * and IsOrdered flags on rows keyed by product and user. The POST Cart action therefore either
 * inserts a row or sets flags on an existing one, and each POST answers with a small script that
 * shows an alert and then navigates the browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using CyveDex.Models;


using System.Dynamic;

//For Excel
using Spire.Xls;
using System.Net.Mail;

namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        /// <summary>
        /// Lists the active products whose CateFk equals catePk, and puts the matching active
        /// category's name in ViewBag.category for the heading.
        /// </summary>
        [HttpGet]
        public ActionResult AllCategoryProducProductDetail(int? catePk)
        {
            Master();
            List<Tbl_Product> products = db.Tbl_Product.Where(x => x.IsActive == true && x.CateFk == catePk).ToList();
            ViewBag.data = products;
            Tbl_ProductCategory category = db.Tbl_ProductCategory.Where(x => x.IsActive == true && x.CatePk == catePk).FirstOrDefault();
            ViewBag.category = category.CategoryName;
            return View();
        }
        /// <summary>
        /// Loads active categories, newest CreatedDate first, into ViewBag.catlst. Other actions
        /// call it only for that ViewBag entry and ignore the ViewResult it returns.
        /// </summary>
        public ActionResult Master()
        {
            //Category 
            List<Tbl_ProductCategory> catlst = db.Tbl_ProductCategory.Where(x => x.IsActive == true).OrderByDescending(x => x.CreatedDate).ToList();
            ViewBag.catlst = catlst;
            return View();
        }
        
        public ActionResult ProductDetails(int? ProductId)
        {
            Master();
            // Reads a single active row from the ProductLists set, or null when no active product
            // has this key.
            ProductList data = db.ProductLists.Where(x => x.IsActive == true && x.ProductPk == ProductId).FirstOrDefault();
            ViewBag.data = data;

            // Only the first active image row for the product is loaded, or null when it has none.
            Tbl_ProductMultipleImages PMIList = db.Tbl_ProductMultipleImages.Where(x => x.ProductFk == ProductId && x.IsActive == true).FirstOrDefault();
            ViewBag.PMIList = PMIList;

            return View();
        }
        [HttpGet]
        public ActionResult UserProfile()
        {
            Master();
            // A non-null Email counts as signed in, and UID is parsed straight after, so both
            // session keys have to be set together at login.
            if (Session["Email"] != null)
            {
                int UserId = Convert.ToInt32(Session["UID"].ToString());
                Tbl_Registration UserData = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == UserId).FirstOrDefault();
                ViewBag.UserData = UserData;
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }
        [HttpPost]

        public ActionResult UserProfile(Tbl_Registration user,HttpPostedFileBase Profile,string UserId,Tbl_Address add)
        {
            // Id stays 0 and ut stays null when there is no session or the account is inactive,
            // which leads to the "Not Updated" reply below.
            int Id = 0;
            Tbl_Registration ut = null;
            if (Session["Email"] != null)
            {
                Id = Convert.ToInt32(Session["UID"].ToString());
                ut = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == Id).FirstOrDefault();
            }
            // The query has no IsActive filter, so an inactive account still holds its email
            // against reuse.
            var ctr = db.Tbl_Registration.Where(x => x.Email == user.Email).ToList();


            if (ut != null)
            {
                // Rejects the email only if another account already has it. For example, if user 7
                // submits an email that user 12 holds, the count is 1 and the update is refused.
                // If user 7 resubmits its own email, only its own row matches, so the count is 0.
                if (ctr.Count(x => x.UID != Id) > 0)
                {
                    return Content("<script>alert('Email Id! Allready existed');window.location.href='/Home/UserProfile'</script>");

                }
                else
                {
                    string url = "";
                    // The picture is stored under a name from Upload.Name in /UserProfileImages/,
                    // and url keeps the site-relative path for the Profile field.
                    if (Profile != null && Profile.ContentLength > 0 && Upload.IsPicture(Profile))
                    {
                        string file = Upload.Name(Profile);
                        string path1 = Path.Combine(Server.MapPath("/UserProfileImages/"), file);
                        url = @"/UserProfileImages/" + file;
                        Profile.SaveAs(path1);
                    }
                    ut.Name = user.Name;
                    ut.PhoneNo = user.PhoneNo;
                    ut.Email = user.Email;
                    ut.District = user.District;
                    ut.City = user.City;
                    ut.PinCode = user.PinCode;
                    ut.HouseNo = user.HouseNo;
                    ut.Locality = user.Locality;
                    // With no valid upload, url stays empty and the stored picture is kept.
                    if (url!="") ut.Profile = url;
                    // The profile changes are committed on their own here. If the address insert
                    // below fails, they are still saved.
                    db.SaveChanges();
                    // Each successful submission adds a new address row from the bound add fields,
                    // with IsDefault false. Existing address rows are not updated.
                    Tbl_Address ad = new Tbl_Address();
                    ad.UserFk = Id;
                    ad.HouseNo = add.HouseNo;
                    ad.District = add.District;
                    ad.City = add.City;
                    ad.Pincode = add.Pincode;
                    ad.Locality = add.Locality;
                    ad.IsDefault = false;
                    ad.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                    ad.IsActive = true;
                    db.Tbl_Address.Add(ad);
                    db.SaveChanges();
                    return Content("<script>alert('Profile Updated!');window.location.href='/Home/UserProfile'</script>");
                }
            }
            else
            {
                return Content("<script>alert('Profile Not Updated!');window.location.href='/Home/UserProfile'</script>");
            }
        }
        [HttpGet]
        public ActionResult Cart()
        {
            if (Session["Email"] != null)
            {
                int UserId = Convert.ToInt32(Session["UID"].ToString());
                // Ordering runs in memory after ToList, highest CartWishPk first. CartData stays a
                // deferred sequence, so Count enumerates it again.
                var CartData = db.View_CartAndWishList.Where(x => x.IsCart == true && x.UserFk == UserId).ToList().OrderByDescending(x => x.CartWishPk);
                ViewBag.CartData = CartData;
                ViewBag.NoOfCardProduct = CartData.Count();
                return View();
            }
            else
            {
                // Signed-out users go to Login here, whereas the profile page sends them to Index.
                return RedirectToAction("Login", "Home");
            }
        }
        [HttpPost]
        public ActionResult Cart(string submitBtn, Tbl_CartAndWishList CAWList)
        {
            if (Session["Email"] != null)
            {
                Tbl_CartAndWishList CAW = new Tbl_CartAndWishList();
                int UserId = Convert.ToInt32(Session["UID"].ToString());
                // submitBtn must equal the button caption exactly. Any other value falls through
                // to the Index redirect at the end.
                if (submitBtn == "Add to cart")
                {
                    //Add Cart Code Here
                    Tbl_CartAndWishList CartData = db.Tbl_CartAndWishList.Where(x => x.ProductFk == CAWList.ProductFk && x.UserFk == UserId && x.IsOrdered == false).FirstOrDefault();
                    // CartData (above) is any not-yet-ordered row for this product and user, and
                    // WhsList is a row already flagged IsCart. A row already in the cart stops a
                    // second add.
                    Tbl_CartAndWishList WhsList = db.Tbl_CartAndWishList.Where(x => x.ProductFk == CAWList.ProductFk && x.UserFk == UserId && x.IsCart == true).FirstOrDefault();
                    if (WhsList == null)
                    {
                        if (CartData == null)
                        {
                            CAW.UserFk = UserId;
                            CAW.ProductFk = CAWList.ProductFk;
                            CAW.Quantity = CAWList.Quantity;
                            CAW.IsCart = true;
                            CAW.IsOrdered = false;
                            CAW.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                            db.Tbl_CartAndWishList.Add(CAW);
                            db.SaveChanges();
                            return Content("<script>alert('Item added to cart');window.location.href='/Home/Cart'</script>");
                        }
                        else
                        {
                            // Reuses the existing row instead of inserting one. For example, a
                            // product saved only to the wish list gets IsCart set on that same
                            // row, so the row then carries both flags.
                            CartData.IsCart = true;
                            CAW.IsOrdered = false;
                            CartData.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                            db.SaveChanges();
                            return Content("<script>alert('Item added to cart');window.location.href='/Home/Cart'</script>");
                        }
                    }
                    else
                    {
                        return Content("<script>alert('Item already added to cart');window.location.href='/Home/Cart'</script>");
                    }
                    //End
                }
                else if (submitBtn == "Wish List")
                {
                    //Add Wish List Code Here
                    Tbl_CartAndWishList CartData = db.Tbl_CartAndWishList.Where(x => x.ProductFk == CAWList.ProductFk && x.UserFk == UserId).FirstOrDefault();
                    // Unlike the cart lookup, CartData here has no IsOrdered filter, so an
                    // already-ordered row for the product can also be reused and flagged IsWish.
                    Tbl_CartAndWishList WhsList = db.Tbl_CartAndWishList.Where(x => x.ProductFk == CAWList.ProductFk && x.UserFk == UserId && x.IsWish == true).FirstOrDefault();
                    if (WhsList == null)
                    {
                        if (CartData == null)
                        {
                            // New wish-list rows set only IsWish and WishDate, and leave IsCart
                            // and IsOrdered unassigned.
                            CAW.UserFk = UserId;
                            CAW.ProductFk = CAWList.ProductFk;
                            CAW.Quantity = CAWList.Quantity;
                            CAW.IsWish = true;
                            CAW.WishDate = Convert.ToDateTime(DateTime.Now, cult);
                            db.Tbl_CartAndWishList.Add(CAW);
                            db.SaveChanges();
                            return Content("<script>alert('Item added to wish list');window.location.href='/Home/WishList'</script>");
                        }
                        else
                        {
                            CartData.IsWish = true;
                            CartData.WishDate = Convert.ToDateTime(DateTime.Now, cult);
                            db.SaveChanges();
                            return Content("<script>alert('Item added to wish list');window.location.href='/Home/WishList'</script>");
                        }
                    }
                    else
                    {
                        return Content("<script>alert('Item already added to wish list');window.location.href='/Home/WishList'</script>");
                    }
                    //End
                }
               else if(submitBtn == "Buy Now"){
                    // Turns the nullable ProductFk into a plain int for the lookups below.
                    int? s= CAWList.ProductFk;
                    int PrdtFk = int.Parse(s.ToString());
                    // Both lookups match rows for this product and user that are already flagged
                    // IsCart.
                    Tbl_CartAndWishList CartData = db.Tbl_CartAndWishList.Where(x => x.ProductFk == PrdtFk && x.UserFk == UserId && x.IsCart == true).FirstOrDefault();
                    Tbl_CartAndWishList WhsList = db.Tbl_CartAndWishList.Where(x => x.ProductFk == PrdtFk && x.UserFk == UserId && x.IsCart == true).FirstOrDefault();
                    var product = db.Tbl_Product.Where(x => x.IsActive == true && x.ProductPk == PrdtFk).FirstOrDefault();
                    int? stock = product.Quantity;
                    // A null Quantity does not equal 0, so it takes the in-stock branch. When
                    // stock is 0, the item is still put in the cart, but the user gets an
                    // out-of-stock alert and lands on the Cart page.
                    if (stock == 0)
                    {
                        if (WhsList == null)
                        {
                            if (CartData == null)
                            {
                                CAW.UserFk = UserId;
                                CAW.ProductFk = CAWList.ProductFk;
                                CAW.Quantity = CAWList.Quantity;
                                CAW.IsCart = true;
                                CAW.IsOrdered = false;
                                CAW.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                                db.Tbl_CartAndWishList.Add(CAW);
                                db.SaveChanges();
                                return Content("<script>alert('Item out of stock');window.location.href='/Home/Cart'</script>");
                            }
                            else
                            {
                                CartData.IsCart = true;
                                CAW.IsOrdered = false;
                                CartData.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                                db.SaveChanges();
                                return Content("<script>alert('Item out of stock');window.location.href='/Home/Cart'</script>");
                            }
                        }
                        else
                        {
                            return Content("<script>alert('Item out of stock');window.location.href='/Home/Cart'</script>");
                        }
                    }
                    else
                    {
                        // With stock available, the item is put in the cart and the user goes
                        // straight to OrderSummary. If the item is already in the cart, the user
                        // is sent back to the Cart page with an alert instead.
                        if (WhsList == null)
                        {
                            if (CartData == null)
                            {
                                CAW.UserFk = UserId;
                                CAW.ProductFk = CAWList.ProductFk;
                                CAW.Quantity = CAWList.Quantity;
                                CAW.IsCart = true;
                                CAW.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                                db.Tbl_CartAndWishList.Add(CAW);
                                db.SaveChanges();
                                return RedirectToAction("OrderSummary", "Home");
                            }
                            else
                            {
                                CartData.IsCart = true;
                                CartData.CartDate = Convert.ToDateTime(DateTime.Now, cult);
                                db.SaveChanges();
                                return RedirectToAction("OrderSummary", "Home");
                            }
                        }
                        else
                        {
                            return Content("<script>alert('Item already added to cart');window.location.href='/Home/Cart'</script>");
                        }
                    }
                    //End
                }
               else{
                    // An unrecognised button value changes nothing and returns to the home page.
                    return RedirectToAction("Index", "Home");
                }
                
            }
            else
            {
                // Signed-out users must log in before any cart or wish-list change.
                return RedirectToAction("Login", "Home");
            }
        }

    }
}
