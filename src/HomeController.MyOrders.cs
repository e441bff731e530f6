/*
 * Serves a signed-in customer's order pages and the AJAX calls for listing, viewing, cancelling,
 * rating, reviewing and returning order lines. Each action first checks that Session["Email"] is
 * set and then reads the user id from Session["UID"], so both keys must be stored together at
 * login. Page actions redirect to Login when there is no session, while JSON actions return a
 * message under the same Success key used for real results. Order data is read from
 * View_OrderList, and every write goes to Tbl_Order rows matched by user, order number and, for
 * per-product actions, product.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;


namespace CyveDex.Controllers
{
    public partial class HomeController : Controller
    {
        public ActionResult MyOrder()
        {
            if (Session["Email"] != null)
            {
                // int.Parse throws if UID is missing or not numeric, even though Email is present.
                int UserId = int.Parse(Session["UID"].ToString());
                var orders = db.View_OrderList.Where(x => x.UserFk == UserId).OrderByDescending(x => x.OrderPk).ToList();
                // GroupBy keeps groups in the order their first row appears, and the rows are
                // already sorted by OrderPk descending, so orders come out newest first with one
                // row each. For example, rows with OrderPk 7 and 8 under OrderNo 3 and OrderPk 9
                // under OrderNo 4 give two entries, 9 then 8.
                var order = orders.GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.OrderList = order;
                // Counts distinct order numbers, not order lines.
                ViewBag.NoOfOrders = order.Count();
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }

        }

        public ActionResult Orders(int? OrderNo)
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());
                var userOrders = db.View_OrderList.Where(x => x.UserFk == UserId).OrderByDescending(x => x.OrderPk).ToList();
                // An OrderNo that matches no row leaves the list empty, the total 0, and Details
                // and data null, so the view must handle those nulls.
                var orderList = userOrders.Where(x => x.OrderNo == OrderNo).ToList();
                ViewBag.OrderList = orderList;
                double TotalAmount = 0;
                foreach (var item in orderList)
                {
                    // Sums price times quantity over every line of the order, so a line at 250 x 2
                    // and one at 100 x 1 give 600.
                    TotalAmount = Convert.ToDouble(TotalAmount + item.ProductPrice * item.OrderQuantity);
                }
                ViewBag.TotalAmount = TotalAmount;
                var details = userOrders.Where(x => x.OrderNo == OrderNo).FirstOrDefault();
                ViewBag.Details = details;
                var data = userOrders.Where(x => x.OrderNo == OrderNo).FirstOrDefault();
                ViewBag.data = data;
                // Passes all of the user's order rows, not just this order's, to the view.
                ViewBag.prod = userOrders;
                ViewBag.flt = db.Tbl_Add_Fault.Where(x => x.IsActive == true).ToList();
                // Complaints are filtered only by order number and the active flag, not by user.
                ViewBag.comp = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.ProOrderNO == OrderNo).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        public ActionResult CancelOrder(int? OrderNo)
        {
            if (Session["Email"] != null)
            {
                int UserId = int.Parse(Session["UID"].ToString());

                // Marks every line of the order, so a multi-product order is cancelled as a whole.
                var cancel = db.Tbl_Order.Where(x => x.UserFk == UserId && x.OrderNo == OrderNo).ToList();
                foreach (var item1 in cancel)
                {
                    item1.OrderStatus = "Cancel";
                    // Saves once per line, so a failure partway leaves the earlier lines already
                    // cancelled.
                    db.SaveChanges();
                }
                // Returns a script that alerts and navigates back to MyOrder, even when no rows
                // matched.
                return Content("<script>alert('Your Order Canceled Successfully');window.location.href='/Home/MyOrder'</script>");
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult StarRating(string Rating, string ProductFk, string OrderNo)
        {
            if (Session["Email"] == null)
            {
                return Json(new { Success = "PLease Login First !!!" }, JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            // Each int.Parse throws on a null or non-numeric form value instead of returning the
            // failure message.
            int ProductId = int.Parse(ProductFk);
            int OrderId = int.Parse(OrderNo);
            int Ration = int.Parse(Rating);
            // Only the first matching row is updated if the same product appears more than once in
            // one order.
            var rating = db.Tbl_Order.Where(x => x.UserFk == UserId && x.ProductFk == ProductId && x.OrderNo == OrderId).FirstOrDefault();
            if (rating != null)
            {
                rating.Rating = Ration;
                db.SaveChanges();
                var response1 = "Thanks for the rating!";
                var result1 = new { Success = response1 };
                return Json(result1, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var response = "Your rating not submited, Please try agin";
                var result = new { Success = response };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Review(string OrderId, string ProductId, string Feedback)
        {
            if (Session["Email"] == null)
            {
                return Json(new { Success = "PLease Login First !!!" }, JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            int OrderNo = int.Parse(OrderId);
            int ProId = int.Parse(ProductId);
            var update = db.Tbl_Order.Where(x => x.UserFk == UserId && x.ProductFk == ProId && x.OrderNo == OrderNo).FirstOrDefault();
            if (update != null)
            {
                update.Feedback = Feedback;
                db.SaveChanges();
                var response1 = "Thanks for the review!";
                var result1 = new { Success = response1 };
                return Json(result1, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var response = "Your review not submited, Please try agin";
                var result = new { Success = response };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Unlike Review, this read action has no HttpPost or anti-forgery attribute and accepts
        /// GET requests.
        /// </summary>
        public JsonResult GetReview(string OrderId, string ProductId)
        {
            if (Session["Email"] == null)
            {
                return Json(new { Success = "PLease Login First !!!" }, JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            int OrderNo = int.Parse(OrderId);
            int ProId = int.Parse(ProductId);
            var update = db.Tbl_Order.Where(x => x.UserFk == UserId && x.ProductFk == ProId && x.OrderNo == OrderNo).FirstOrDefault();
            if (update != null)
            {
                var Feedback = update.Feedback;
                var response1 = "Thanks for the review!";
                // The saved text comes back in ReviewGet, and the Success text is the same one
                // used after saving a review.
                var result1 = new { Success = response1, ReviewGet = Feedback };
                return Json(result1, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var response = "Your review not submited, Please try agin";
                var result = new { Success = response };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ProductReturn(int OrderId, int ProductId, string Reasion, string returnp, string changep)
        {
            if (Session["Email"] == null)
            {
                return Json(new { Success = "PLease Login First !!!" }, JsonRequestBehavior.AllowGet);
            }
            int UserId = int.Parse(Session["UID"].ToString());
            Tbl_RetunProduct product = new Tbl_RetunProduct();
            var update = db.Tbl_Order.Where(x => x.UserFk == UserId && x.ProductFk == ProductId && x.OrderNo == OrderId).FirstOrDefault();
            if (update != null)
            {
                product.OrderFk = OrderId;
                product.UserFk = UserId;
                product.ProductFk = ProductId;
                product.ReturnDate = Convert.ToDateTime(DateTime.Now, cult);

                // Any non-null returnp marks the record as a return, then a non-empty changep
                // overrides it to a change. With neither value set, ReturnStatus keeps its
                // default.
                if (returnp != null)
                {
                    product.ReturnStatus = "Return";
                }
                if (changep != null && changep != "")
                {
                    product.ReturnStatus = "Change";
                }
                // New return records start inactive.
                product.IsAvtive = false;
                db.Tbl_RetunProduct.Add(product);
                // The return record is saved before the order row is updated, so if the second
                // save fails the record still exists.
                db.SaveChanges();

                // The order's status changes only when the posted value equals these exact
                // strings. Any other value leaves OrderStatus unchanged while the return fields
                // below are still set.
                if (returnp == "Retrun Product")
                {
                    update.OrderStatus = "Return";
                }
                if (changep == "Change Product")
                {
                    update.OrderStatus = "Change";
                }
                update.ReturnDate = Convert.ToDateTime(DateTime.Now, cult);
                // Every request starts as Pending whether it is a return or a change.
                update.ReturnStatus = "Pending";
                update.ReturnAndChangeReasion = Reasion;

                db.SaveChanges();

                var response1 = "Your product will be returned in 24 hours!";
                var result1 = new { Success = response1 };
                return Json(result1, JsonRequestBehavior.AllowGet);
            }
            else
            {
                var response = "Your request not accepted!";
                var result = new { Success = response };
                return Json(result, JsonRequestBehavior.AllowGet);
            }


        }

        public ActionResult BulkOrder()
        {
            if (Session["Email"] != null)
            {
                // Master runs before the product list is loaded, as in the other pages that call
                // it.
                Master();
                // Only active products are offered for bulk ordering.
                ViewBag.prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Home");
            }
        }
    }
}
