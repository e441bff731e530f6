/*
 * Lists pending orders and pending or distributor bulk invoices for the admin pending-orders view,
 * optionally narrowed to one year and month. It loads active delivery men, all order rows and the
 * bulk invoices first. Only when the session holds UserName5 does it keep one row per order number
 * and pass the lists to the view through ViewBag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class AdminHeadController : Controller
    {
        public ActionResult PendingOrderLis(int? Year, int? Month )
        {
           ViewBag.del = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true).ToList();
            var orders = db.View_OrderList.OrderByDescending(x => x.OrderPk).ToList();

            // Because && binds tighter than ||, IsActive is checked only for Pending rows, while
            // Distributor rows pass whatever their IsActive value.
            List<VWBulkInvoiceMaster> bulklist = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.Status == "Pending" || x.Status == "Distributor" && x.Status != "").OrderByDescending(x => x.cDate).ToList();

            if (Session["UserName5"] != null)
            {

                var distinctList = orders
.GroupBy(x => x.OrderNo)
.Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();


                // If only one of Year and Month is given, none of the three branches runs, and the
                // view gets no PendingOrderList or bulk.
                if (Year > 0 && Month > 0)
                {
 

                    // Grouping by OrderNo keeps the row with the highest OrderPk, so rows 5 and 9
                    // of one order number yield row 9.
                    var OrderList = orders
                      .Where(x => x.OrderStatus == ("Pending") && (x.OrderDate.Value.Year == Year && x.OrderDate.Value.Month == Month))
                      .GroupBy(x => x.OrderNo)
                      .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = OrderList;

    

                    List<VWBulkInvoiceMaster> bulkOfMonth = bulklist.Where(x => (x.cDate.Value.Year == Year && x.cDate.Value.Month == Month)).ToList();

                    ViewBag.bulk = bulkOfMonth;
          
                }

                if (Year == 0 && Month == 0)
                {
                    var OrderList = orders
              .Where(x => x.OrderStatus == ("Pending"))
              .GroupBy(x => x.OrderNo)
              .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = OrderList;

                    ViewBag.bulk = bulklist;
}
                    

                // Gives the same result as the zero branch when no filter is passed.
                if (Year == null && Month == null)
                {

                    var OrderList = orders
              .Where(x => x.OrderStatus == ("Pending"))
              .GroupBy(x => x.OrderNo)
              .Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).ToList();

                    ViewBag.PendingOrderList = OrderList;

                    ViewBag.bulk = bulklist;

               
                }

                return View();

            }

            else
            {
                // Requests without UserName5 in session go to the admin login.
                return RedirectToAction("AdminLogin", "Home");
            }
        }

    }
}
