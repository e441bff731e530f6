/*
 * Serves the admin area's dashboard and order-status pages, each gated on the "UserName5" session
 * entry. When that entry is absent, the request is redirected to Home's AdminLogin action;
 * otherwise counts are read through db and passed to the view via ViewBag. Orders are counted per
 * order number, keeping the row with the highest OrderPk in each group, so an order spread over
 * several rows counts once.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        // GET: AdminHead
        public ActionResult DashBoard()
        {
            if (Session["UserName5"] != null)
            {
                // Grouping by OrderNo means an order with three unseen rows adds 1, not 3.
                int unseenOrders = db.Tbl_Order.Where(x => x.IsSeen != true).GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).Count();
                int unseenBulkInvoices = db.Tbl_BulkInvoiceMaster.Where(x => x.isSeen != true && x.IsActive == true).Count();
                // The badge adds both sources: for example, 4 unseen orders plus 2 unseen active
                // bulk invoices shows 6.
                ViewBag.NewOrder = unseenBulkInvoices+unseenOrders;
                // Lists only active products whose available quantity is below the minimum.
                var req = db.VWAvialProducts.Where(x => x.IsActive == true && x.availQntt < x.minQntt && x.orderBy == "Admin").ToList();
                // The view receives the full product rows, not just a count.
                ViewBag.req = req;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        // GET: Admin DashBoard View
        public ActionResult Admin_DashBoard()
        {
            if (Session["UserName5"] != null)
            {
                // Only the session check runs here, and the view gets no ViewBag data.
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        // GET: Order Status
        public ActionResult OrderManagment()
        {
            if (Session["UserName5"] != null)
            {
                // ToList loads the whole order view once, so the four status filters below run in
                // memory rather than as separate queries.
                var order = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();
                var binv = (db.VWBulkInvoiceMasters.Where(x => x.IsActive == true).ToList());
                // The status filter runs before grouping, so an order whose rows carry two
                // statuses is counted under each.
                var PendingOrder = order.Where(x => x.OrderStatus == "Pending").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.PendingOrderList = PendingOrder.Count();
                var deliver = order.Where(x => x.OrderStatus == "Delivered").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.deliver = deliver.Count();
                var com = order.Where(x => x.OrderStatus == "Complete").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.CompleteOrderList = com.Count();
                var cancelorder = order.Where(x => x.OrderStatus == "Cancel").GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();
                ViewBag.CancelOrderList = cancelorder.Count();
                // Only inactive return rows with status Change or Return are counted; the ordering
                // does not change the count.
                var ReturnOrder = db.Tbl_RetunProduct.Where(x => x.IsAvtive == false && (x.ReturnStatus == "Change" || x.ReturnStatus == "Return")).ToList().OrderByDescending(x => x.ReturnOrderPk);
                ViewBag.ReturnProductList = ReturnOrder.Count();
                // Bulk invoices are counted as individual rows, without grouping.
                var pbdel = binv.Where(x => x.IsActive == true && x.Status == "Delivered").Count();
                var pb = binv.Where(x => x.IsActive == true && x.Status == "Pending").Count();
                ViewBag.pbdel = pbdel;
                ViewBag.pb = pb;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
