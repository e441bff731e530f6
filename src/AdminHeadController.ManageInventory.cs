/*
 * Builds an admin inventory page from three lists: delivered orders, active bulk invoices and
 * active product complaints that have a delivery date, each sorted newest delivery first. An
 * optional day, month and year narrow each list by its own completion-type date, and the results
 * go to the view through ViewBag. Requests without the session key get a script that alerts and
 * redirects to the admin login.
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
        public ActionResult ManageInventory(int? day, int? month, int? year)
        {
            if (Session["UserName5"] != null)
            {

              
                // Rows are pulled into memory before grouping, so each order number keeps only its
                // row with the highest OrderPk, and those survivors are then ordered by delivery
                // date descending.
                var orders = db.View_OrderList.Where(x => x.DeliveryDate != null && x.DeliveryFk != null).ToList().GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).OrderByDescending(x => x.DeliveryDate).ToList();


                var bulk = db.VWBulkInvoiceMasters.Where(x =>x.IsActive==true && x.DeliveryFk != null && x.DeliverDate != null).OrderByDescending(x=>x.DeliverDate).ToList();

           
              
                var complaints = db.VWProductComplainMasters.Where(x =>x.IsAsctive==true && x.DeliverDate!=null && x.DeliverDate!=null).OrderByDescending(x=>x.DeliverDate).ToList();

                // Filtering uses other dates than the sort: CompleteOrderDate, recieveDate and
                // ClosingDate. A row whose date is null never matches, because the lifted
                // comparison with null is false.
                if (year > 0 && month > 0 && day > 0)
                {
                    var o = orders.Where(x => x.CompleteOrderDate?.Day == day && x.CompleteOrderDate?.Month == month && x.CompleteOrderDate?.Year == year).ToList();
                    ViewBag.ord = o;


                    var b = bulk.Where(x => x.recieveDate?.Day == day && x.recieveDate?.Month == month && x.recieveDate?.Year == year).ToList();
                    ViewBag.bulk = b;


                    var c = complaints.Where(x => x.ClosingDate?.Day == day && x.ClosingDate?.Month == month && x.ClosingDate?.Year == year).ToList();
                    ViewBag.comp = c;


                }

                else if (year > 0 && month > 0 && day == null)
                {

                    var o = orders.Where(x => x.CompleteOrderDate?.Month == month && x.CompleteOrderDate?.Year == year).ToList();
                    ViewBag.ord = o;

                   

                    var b = bulk.Where(x => x.recieveDate?.Month == month && x.recieveDate?.Year == year).ToList();
                    ViewBag.bulk = b;

                    var c = complaints.Where(x => x.ClosingDate?.Month == month && x.ClosingDate?.Year == year).ToList();
                    ViewBag.comp = c;


                }
                else if (year == 0 && month == 0 && day == 0)
                {
                    ViewBag.ord = orders;

                    ViewBag.bulk = bulk;

                    ViewBag.comp = complaints;


                }
                else if (year == null && month == null && day == null)
                {
                  


                    ViewBag.ord = orders;

                    ViewBag.bulk = bulk;

                    ViewBag.comp = complaints;


                }



                // Parameter combinations that match no branch, such as a year alone, leave
                // ViewBag.ord, bulk and comp unset when the view renders.
                return View();
            }
            else { return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>"); }



        }

    }
}
