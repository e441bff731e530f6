/*
 * Admin pages for viewing orders and handling returns. Each action sends a visitor without
 * Session["UserName"] to the AdminLogin action. Otherwise it loads order rows into memory, filters
 * them with LINQ and passes the results to views through ViewBag. Completing a return updates the
 * order line first and then its return record.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        public ActionResult ViewOrder(int? ViewOrderNo)
        {
            // The whole view is loaded and sorted newest-first before the session check, so every
            // filter below runs in memory on this list.
            var OrderList = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            if (Session["UserName"] != null)
            {
                var bindOrder = OrderList.Where(x => x.OrderNo == ViewOrderNo).ToList();
                ViewBag.OrderList = bindOrder;
                double total = 0;
                foreach (var i in bindOrder)
                {
                    // Sums price times quantity over the order's lines, e.g. lines of 10×2 and 5×1
                    // give 25; with no matching lines the total stays 0.
                    total = Convert.ToDouble(total + i.ProductPrice * i.OrderQuantity);
                }
                ViewBag.TotalAmount = total;

                // The list is sorted by descending OrderPk, so this is the line with the highest
                // OrderPk, or null when the order number matches nothing.
                var details = OrderList.Where(x => x.OrderNo == ViewOrderNo).FirstOrDefault();
                ViewBag.Details = details;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }
        public ActionResult CompleteOrderList()
        {
            var OrderList = db.View_OrderList.Where(x => x.OrderStatus == "Complete").OrderByDescending(x => x.OrderPk).ToList();
            if (Session["UserName"] != null)
            {
                // Keeps one row per order number, the one with the highest OrderPk, so an order
                // with three completed lines appears once.
                var lt = OrderList.GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.OrderList = lt;


                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }

        }

        public ActionResult ReturnProductOrderList(int? Year,int?Month)
        {
            var OrderList = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            var ReBuk = db.VwReturnBukProducts.ToList();
            if (Session["UserName"] != null)
            {
                // Positive year and month filter both lists by return date; both 0 or both null
                // show every pending or delivered return. Mixed input, such as a year with a null
                // month, matches no branch and leaves both ViewBag entries unset.
                if(Year>0 && Month>0)
                {
                    var ss = OrderList.Where(x => (x.ReturnStatus == "Pending" || x.ReturnStatus == "Delivered") && x.ReturnDate.Value.Year==Year && x.ReturnDate.Value.Month==Month).ToList();
                    ViewBag.ReturnProductList = ss;

                    // Only rows whose OrderBY is "Admin" pass this filter; the other branches pass
                    // every VwReturnBukProducts row.
                    var rb = ReBuk.Where(x => x.retrunDate.Value.Year == Year && x.retrunDate.Value.Month == Month && x.OrderBY=="Admin").ToList();
                    ViewBag.rt = rb;
                }
                if(Year==0 && Month==0)
                {
                    var ww = OrderList.Where(x => x.ReturnStatus == "Pending" || x.ReturnStatus == "Delivered").ToList();
                    ViewBag.ReturnProductList = ww;

                    ViewBag.rt = ReBuk;
                }
                if(Year==null && Month==null)
                {
                    var cc = OrderList.Where(x => x.ReturnStatus == "Pending" || x.ReturnStatus == "Delivered").ToList();
                    ViewBag.ReturnProductList = cc;

                    ViewBag.rt = ReBuk;
                }

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");

            }
        }

        public ActionResult CompleteReturnAndChangeProduct(int? OrderNo, int? ProductPk, int? UserId,int? OrderPk)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            var OrderList = db.Tbl_Order.Where(x => x.OrderNo == OrderNo).ToList();
            // The picked-up return or exchange line of this order, product, user and row.
            var orderLine = OrderList.Where(x => (x.OrderStatus == "Change" || x.OrderStatus == "Return") && x.OrderNo == OrderNo && x.ProductFk == ProductPk && x.UserFk == UserId && x.ReturnStatus == "Delivered" && x.OrderPk==OrderPk).SingleOrDefault();
            // The return record must still be inactive and match the order, product and user;
            // SingleOrDefault throws if more than one row matches.
            var returnRecord = db.Tbl_RetunProduct.Where(x => x.IsAvtive == false && x.OrderFk == OrderNo && x.ProductFk == ProductPk && x.UserFk == UserId).SingleOrDefault();
            if (orderLine != null && returnRecord!=null)
            {
                orderLine.OrderStatus = "Complete";
                orderLine.ReturnStatus = "Complete";
                orderLine.CompleteOrderDate = Convert.ToDateTime(DateTime.Now, cult);
                // TimeSpan's "hh" format yields the hour of the day, 0 to 23.
                orderLine.TomorrowCompleteDateHours = Convert.ToInt32(System.DateTime.Now.TimeOfDay.ToString("hh"));
                db.SaveChanges();

                // Saved separately after the order line, so if this save fails the order already
                // reads Complete while the record stays inactive.
                returnRecord.IsAvtive = true;
                db.SaveChanges();
                // The reply is a script that shows an alert and sends the browser back to the
                // return list, in both outcomes.
                return Content("<script>alert('Order Completed');window.location.href='/Admin/ReturnProductOrderList'</script>");
            }
            else
            {
                return Content("<script>alert('Order Not Completes');window.location.href='/Admin/ReturnProductOrderList'</script>");
            }
            
        }
    }
}
