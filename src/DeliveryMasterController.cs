using System;
using System.Linq;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public class DeliveryMasterController : Controller
    {
        MisaroEntities2 db = new MisaroEntities2();

        public ActionResult DashBoard()
        {
            if (Session["dlName"] != null)
            {
                int dl = Convert.ToInt32(Session["dlpk"]);
                ViewBag.ord = db.View_OrderList.Where(x => x.DeliveryFk == dl).ToList().GroupBy(x => x.OrderNo).Select(x => x.OrderByDescending(y => y.OrderPk).FirstOrDefault()).OrderByDescending(x => x.DeliveryDate).ToList();
                ViewBag.bulk = db.VWBulkInvoiceMasters.Where(x => x.IsActive == true && x.DeliveryFk == dl).OrderByDescending(x => x.DeliverDate).ToList();
                ViewBag.comp = db.VWProductComplainMasters.Where(x => x.IsAsctive == true && x.DeliverUserFk == dl).OrderByDescending(x => x.DeliverDate).ToList();
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
    }
}
