/*
 * Handles admin work on delivered orders: it lists delivered orders and bulk invoices, marks new
 * orders and bulk invoices as seen, and moves delivered cash orders to Complete. Each action needs
 * Session["UserName"] and otherwise redirects to the admin login. The list reads from
 * View_OrderList and VWBulkInvoiceMasters and hands its results to the view through ViewBag. The
 * other two actions update Tbl_Order and Tbl_BulkInvoiceMaster through the shared db context.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        /// <summary>
        /// Year and Month filter order dates and bulk invoice cDate only when both are positive;
        /// both zero or both null apply no date filter.
        /// </summary>
        public ActionResult DeliverdList(string orderStatus, int? Year, int? Month)
        {
         
            ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
            var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            // Distributor-placed invoices are excluded and the newest cDate comes first;
            // orderStatus is not applied to bulk invoices.
            var bulkInvoices = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.Status == "Delivered" && x.Status != "" && x.IsOrderByDistributor != true).OrderByDescending(x => x.cDate).ToList();
            if (Session["UserName"] != null)
            {
                if (Year > 0 && Month > 0)
                {
                    // Several rows can share one OrderNo, and grouping keeps the row with the
                    // highest OrderPk, so rows 40 and 42 for order 7 yield row 42.
                    var h = orders.Where(x => x.OrderStatus == orderStatus
             && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = h;
                    var r = bulkInvoices.Where(x => x.cDate.Value.Year == Year && x.cDate.Value.Month == Month).ToList();
                    ViewBag.bulk = r;
                }
                if (Year == 0 && Month == 0)
                {
                    var h = orders.Where(x => x.OrderStatus == orderStatus
                          ).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = h;
                    ViewBag.bulk = bulkInvoices;
                }
                if (Year == null && Month == null)
                {
                    var h = orders.Where(x => x.OrderStatus == orderStatus
                          ).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = h;
                    ViewBag.bulk = bulkInvoices;
                }

                
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");

        }
        public ActionResult CloseRecentOrder()
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            var RecentOrders = db.Tbl_Order.Where(x => x.IsSeen != true).ToList();
            foreach (var items in RecentOrders)
            {
                items.IsSeen = true;
                // Saving after each row means rows already flagged stay saved if a later save
                // fails.
                db.SaveChanges();
            }

            var bulkOrders = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.isSeen != true).ToList();
            foreach (var items in bulkOrders)
            {
                items.isSeen = true;
                db.SaveChanges();
            }
            var res = "close";
            // The reply is a fixed marker, not a count of the rows changed.
            return Json(res, JsonRequestBehavior.AllowGet);
        }

        public ActionResult CompleteOrder(int? CompleteOrderNo)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            var data = db.Tbl_Order.Where(x => x.OrderStatus == "Delivered" && x.OrderNo == CompleteOrderNo).ToList();
            if (data != null && data.Count > 0)
            {
                foreach (var order in data)
                {
                    // Only cash rows move to Complete, and rows with any other payment method stay
                    // Delivered, yet the success alert still shows whenever a delivered row
                    // matched.
                    if (order.PaymentMethod == "Cash")
                    {
                        order.OrderStatus = "Complete";
                        db.SaveChanges();
                    }
                    
                }
                
                return Content("<script>alert('Order Completed');window.location.href='/Admin/OrderList'</script>");
            }
            return Content("<script>alert('Order Not Completes');window.location.href='/Admin/OrderList'</script>");
        }


    }
}
