/*
 * Builds admin finance pages and JSON that show payments and invoices for a customer or a
 * distributor, and payments made to a supplier. Every action first checks Session["UserName2"].
 * When it is missing, page actions redirect to the admin login and the JSON action returns a
 * "Record No Found" string. Each action filters its database queries by the id it receives and
 * hands the results to the view through ViewBag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        /// <summary>
        /// Both ids are optional. If both are given, the distributor block runs second and
        /// overwrites ViewBag.prd, user, inst and inv, but ViewBag.data from the customer block
        /// stays set. If neither is given, the view renders with no data in ViewBag.
        /// </summary>
        public ActionResult BulkOrderUserPayDetail(int? UserId, int? Disfk)
        {
            if (Session["UserName2"] != null)
            {
                
                if (UserId != null)
                {
                 

                    List<Tbl_Product> prd = db.Tbl_Product.Where(x=>x.IsActive==true).ToList();
                    ViewBag.prd = prd;
                    ViewBag.user = UserId;

                    // FirstOrDefault leaves data null when no active registration has this UID, so
                    // the view must handle a null customer.
                    Tbl_Registration data = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == UserId).FirstOrDefault();
                    ViewBag.data = data;

                    //payment detail
                    
                    List<PaymentMaster> inst = db.PaymentMasters.Where(x => x.cust_FK == UserId).ToList();
                    ViewBag.inst = inst;
                    List<Tbl_BulkInvoiceMaster> inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk == UserId).ToList();
                    ViewBag.inv = inv;
                   
                }
                if (Disfk != null)
                {
                    
                    List<Tbl_Product> prd = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                    ViewBag.prd = prd;
                    ViewBag.user = Disfk;

                    // As with the customer lookup, data2 is null when no active distributor
                    // matches.
                    Tbl_Distributor data2 = db.Tbl_Distributor.Where(x => x.IsActive == true && x.dist_pk == Disfk).FirstOrDefault();
                    ViewBag.data2 = data2;

                    //payment detail
                    

                    List<PaymentMaster> inst = db.PaymentMasters.Where(x => x.DistFk == Disfk).ToList();
                    ViewBag.inst = inst;
                    List<Tbl_BulkInvoiceMaster> inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.DistFk==Disfk).ToList();
                    ViewBag.inv = inv;
                }
               
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// UserId wins over DistFk when both are sent. Only rows whose FundMaster is "Admin" are
        /// returned. The client can get either a list of rows or the plain string "Record No
        /// Found", so it must handle both shapes.
        /// </summary>
        public JsonResult PaymentDetail(int? UserId,int? DistFk)
        {
            if (Session["UserName2"] == null)
            {
                string data = "Record No Found";
                return Json(data, JsonRequestBehavior.AllowGet);
            }
           
            if (UserId != null)
            {
                var data = db.vw_Fund2_master.Where(x => x.FundMaster == "Admin" && x.cust_FK == UserId).ToList(); 
                 return Json(data, JsonRequestBehavior.AllowGet);
            }
            else if (DistFk != null)
            {
                var data = db.vw_Fund2_master.Where(x => x.FundMaster == "Admin" && x.DistFk == DistFk).ToList();
                return Json(data, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string data = "Record No Found";
                return Json(data, JsonRequestBehavior.AllowGet);
            }
         
        }

        //total paid to supplier..!
        public ActionResult totalPaidToSupplier(int? SupPk)
        {
            if (Session["UserName2"] != null)
            {
                // Supplier payments are ordered newest PayDate first, so the view lists recent
                // payments at the top.
                List<VWSupplierPayMaster> sup = db.VWSupplierPayMasters.Where(x => x.IsActive == true && x.SuppliearFk==SupPk).OrderByDescending(x=>x.PayDate).ToList();
                ViewBag.sup = sup;
                //OrderProduct
                List<tbl_OrderProduct> order = db.tbl_OrderProduct.Where(x=>x.IsActive==true && x.Supp_fk==SupPk).ToList();
                ViewBag.order = order;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
      
    }
}
