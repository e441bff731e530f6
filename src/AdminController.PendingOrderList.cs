/*
 * Builds the admin pending-order page: loads active delivery men, every order row and matching
 * bulk invoices, then, for a logged-in session, filters orders by status and optionally by year
 * and month. It keeps one row per order number and passes the lists to the view through ViewBag;
 * without a session user it redirects to admin login.
 */
using System.Linq;
using System.Web.Mvc;
using CyveDex.Models;
using ZXing;
using Spire.Xls;
using System.Data;

namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        public ActionResult PendingOrderList(string orderStatus, int? Year, int? Month)
        {
            var deliveryMen = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
            ViewBag.del = deliveryMen;

            var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();

            // Keeps active pending invoices plus distributor-status invoices not placed by a
            // distributor, newest first.
            var bulk = db.VWBulkInvoiceMasters
            .Where(x => (x.Status == "Pending" && x.IsActive == true) || (x.Status == "Distributor" &&  x.IsOrderByDistributor != true && x.Status != "")) 
            .OrderByDescending(x => x.cDate).ToList();

            if (Session["UserName"] != null)
            {
                var query = orders.GroupBy(x => x.OrderNo)
                    .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                // A null Year or Month compares false here, so both must be positive.
                if (Year > 0 && Month > 0)
                {
                    // Per order number the row with the highest OrderPk wins, e.g. OrderPk 5 and 9
                    // for one number keep 9.
                    var filterOrderdatewise = orders.Where(x => x.OrderStatus == orderStatus && x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month)
                    .GroupBy(x => x.OrderNo)
                    .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = filterOrderdatewise;

                    // Bulk invoices are narrowed by date only, not by orderStatus.
                    var filterBulkInvoiceDatewise = bulk.Where(x => 
                    x.cDate.Value.Year == Year 
                    && x.cDate.Value.Month == Month 
                    ).ToList();

                    ViewBag.bulk = filterBulkInvoiceDatewise;
                }
                // If only one of Year and Month is set, or one is zero, no branch runs and neither
                // list reaches ViewBag.
                if (Year == 0 && Month == 0)
                {
                    var filterOrderStatus = orders.Where(x => x.OrderStatus == orderStatus)
                   .GroupBy(x => x.OrderNo)
                   .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = filterOrderStatus;

                    ViewBag.bulk = bulk;
                }
                // Both values missing is handled exactly like both zero.
                if (!Year.HasValue  && !Month.HasValue)
                {
                    var filterOrderStatus = orders.Where(x => x.OrderStatus == orderStatus)
                   .GroupBy(x => x.OrderNo)
                   .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = filterOrderStatus;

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
