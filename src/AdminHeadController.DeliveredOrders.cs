/*
 * Lists delivered and completed orders, plus delivered bulk invoices, for the admin view,
 * optionally narrowed to one year and month. The action loads active delivery men, all orders
 * newest first and the bulk invoices before checking the session. Only when Session["UserName5"]
 * is set does it filter these into ViewBag and render the view; otherwise it redirects to the
 * admin login.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        // GET: AdminHead
        public ActionResult DeliverdList(int? Year, int? Month)
        {
            var del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
            ViewBag.del = del;
            var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
            // Only active bulk invoices whose status is "Delivered" are kept, newest cDate first.
            var bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.Status == "Delivered"&& x.Status != "Complete").OrderByDescending(x=>x.cDate).ToList();
            if (Session["UserName5"] != null)
            {
                // Only a positive Year and Month filter by date. A mix such as Year=2 with Month
                // null or 0 matches none of the three branches, so PendingOrderList and bulk stay
                // unset in ViewBag.
                if (Year > 0 && Month > 0)
                {
                    // The year/month test applies to "Delivered" and "Complete" rows alike.
                    // OrderDate must be non-null on them or .Value throws. Grouping keeps one row
                    // per OrderNo, the one with the highest OrderPk.
                    var OrderList = orders.Where(x => (x.OrderStatus == "Delivered" || x.OrderStatus == "Complete") && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk)
                  .FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = OrderList;
                    // Bulk invoices are narrowed by their cDate, and a null cDate would throw at
                    // .Value.
                    var bul = bulk.Where(x => x.cDate.Value.Year == Year && x.cDate.Value.Month == Month).ToList();
                    ViewBag.bulk = bul;
                }
                // Year=0 with Month=0 gives the same unfiltered lists as the null case below, with
                // one row per OrderNo.
                if ((Year == 0 && Month == 0))
                {
                    var OrderList = orders.Where(x => x.OrderStatus == "Delivered"
                     || x.OrderStatus == "Complete").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk)
                     .FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = OrderList;
                    ViewBag.bulk = bulk;
                }

                if (Year == null && Month == null)
                {
                    var OrderList = orders.Where(x => x.OrderStatus == "Delivered"
                                         || x.OrderStatus == "Complete").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                    ViewBag.PendingOrderList = OrderList;
                    ViewBag.bulk = bulk;
                }
              
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
