/*
 * Two admin actions list admin-placed, active rows from VWOrderProductMasters: rows with an Amount
 * set, or rows with a Return_date set. Both can be narrowed to one month of one year. Each action
 * first checks the UserName5 session key and loads the matching rows into memory. It then picks
 * ViewBag.req from the Month and Year values. Combinations that match no branch leave ViewBag.req
 * unset.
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
        public ActionResult RecieveOrder(int? Month, int? Year)
        {

            if (Session["UserName5"] != null)
            {

                int id = Convert.ToInt32(Session["AdminId"]);
                var order = db.VWOrderProductMasters.Where(x => x.IsActive == true && x.Amount != null && x.OrderBY == "Admin").ToList();
                // A lifted comparison with null is false, so both values are needed here. With
                // Month=3, only rows whose Recieve_date falls in March of Year are kept, and rows
                // with a null Recieve_date drop out.
                if (Year > 0 && Month > 0)
                {
                    var orders = order
                .Where(x => x.Recieve_date?.Month == Month && x.Recieve_date?.Year == Year)
                .ToList();
                    ViewBag.req = orders;
                }
                if (Year > 0 && Month == 0)
                {
                    ViewBag.req = order;
                }
                if (Year == null && Month == null)
                {
                    ViewBag.req = order;
                }

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        public ActionResult ReturnProductList(int? Month, int? Year)
        {

            if (Session["UserName5"] != null)
            {

                int id = Convert.ToInt32(Session["AdminId"]);
                var order = db.VWOrderProductMasters.Where(x => x.Return_date != null && x.IsActive == true && x.OrderBY == "Admin").ToList();
                if (Year > 0 && Month > 0)
                {
                    var orders = order
                .Where(x => x.Recieve_date?.Month == Month && x.Recieve_date?.Year == Year)
                .ToList();
                    ViewBag.req = orders;
                }
                // Here only an explicit zero pair, or both values absent below, shows every row. A
                // positive Year with Month=0 sets nothing.
                if (Year == 0 && Month == 0)
                {
                    ViewBag.req = order;
                }
                if (Year == null && Month == null)
                {
                    ViewBag.req = order;
                }
                return View();
            }
            else
            {
                // Unlike RecieveOrder, this answers with a script that shows an alert and then
                // sends the browser to the login page.
                return Content("<script>alert('Please Login...');window.location.href='/Home/AdminLogin'</script>");
            }

        }
    }
}
