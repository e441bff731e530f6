/*
 * Admin screens for recording sale expenses against existing orders and payments made to
 * suppliers, all gated on the "UserName2" session value and sending anonymous callers to the admin
 * login or a generic error string. The GET actions fill ViewBag lists for their views, while the
 * Save actions take posted values, write through the shared db context and return a status message
 * as JSON. A sale expense is created only for an order number that no active expense already uses
 * and that matches a regular order or a completed bulk invoice of the given customer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using System.Data.SqlClient;
using System.Data;
using System.Web.Script.Serialization;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        /// <summary>
        /// With no pk the view is rendered; with a pk the matching expense is returned as JSON,
        /// looked up only inside this admin's own active expenses, so another admin's record yields
        /// no object.
        /// </summary>
        public ActionResult SaleExpense(int? pk)
        {
            if (Session["UserName2"] != null)
            {
                Int32 adpk = Convert.ToInt32(Session["AdminId"]);

                List<SupplierMaster> spl = db.SupplierMasters.Where(x => x.isactive == true).ToList();
                ViewBag.spl = spl;

                List<Tbl_Registration> cust = db.Tbl_Registration.Where(x => x.IsActive == true).OrderByDescending(x => x.CreatedDate).ToList();
                ViewBag.cust = cust;

                // Only expenses created under the "Admin" role by the signed-in admin are listed,
                // which is the same pair of values SaveSaleExpense stamps on new rows.
                List<vw_Sale_expenses_master> req = db.vw_Sale_expenses_master.Where(x => x.MasterBy == "Admin" && x.masterFk == adpk && x.IsActive == true).ToList();
                ViewBag.req = req;

                if (pk.HasValue)
                {
                    var dm = req.Where(x => x.IsActive == true && x.SaleExPk == pk).FirstOrDefault();
                    return Json(dm, JsonRequestBehavior.AllowGet);
                }

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        /// <summary>
        /// A SaleExPk of 0 means insert, and any other value means update of an existing active
        /// row.
        /// </summary>
        public JsonResult SaveSaleExpense(Tbl_SaleExpenses sp)
        {
            if (Session["UserName2"] == null)
            {
                return Json("Something Error ...", JsonRequestBehavior.AllowGet);
            }
            string results = "";
            if (sp.SaleExPk == 0)
            {
                // The duplicate check matches on order number alone, not customer, so an order
                // number already used by any customer's active expense is rejected.
                List<Tbl_SaleExpenses> list = db.Tbl_SaleExpenses.Where(x => x.IsActive == true && x.OrderNos == sp.OrderNos).ToList();
                if (list.Count == 0)
                {
                    Int32 adpk = Convert.ToInt32(Session["AdminId"]);
                    // Both sources must belong to the posted customer; for example, order "X" of
                    // customer 5 is not found when customerFk is 7.
                    var order = db.Tbl_Order.Where(x => x.OrderNo == sp.OrderNos && x.UserFk == sp.customerFk).FirstOrDefault();
                    // SingleOrDefault throws if more than one active, complete bulk invoice shares
                    // this order number and customer.
                    var orderbulk = db.Tbl_BulkInvoiceMaster.Where(x => x.OrderNo == sp.OrderNos && x.IsActive == true && x.UserPk == sp.customerFk && x.Status == "Complete").SingleOrDefault();
                    if (order != null || orderbulk != null)
                    {
                        Tbl_SaleExpenses sm = new Tbl_SaleExpenses();
                        sm.masterFk = adpk;
                        sm.MasterBy = "Admin";
                        // Both branches copy an order number that equals sp.OrderNos, so the
                        // stored value is the same whichever source matched.
                        if (order != null)
                        {
                            sm.OrderNos = order.OrderNo;
                        }
                        if (orderbulk != null)
                        {
                            sm.OrderNos = orderbulk.OrderNo;
                        }
                        sm.customerFk = sp.customerFk;
                        sm.ExAmounts = sp.ExAmounts;
                        sm.ExpenseType = sp.ExpenseType;
                        sm.Remark = sp.Remark;
                        // The creation time comes from the server clock, not from the posted
                        // object.
                        sm.cDate = Convert.ToDateTime(DateTime.Now, cult);
                        sm.IsActive = true;
                        db.Tbl_SaleExpenses.Add(sm);
                        db.SaveChanges();
                        results = "Expense Record Saved ...";
                        return Json(results, JsonRequestBehavior.AllowGet);
                    }
                    else
                    {
                        results = "An Order No Does Not Exist...";
                        return Json(results, JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    results = "This Order No. Already Exist. ! Please Add Another Order No ...";
                    return Json(results, JsonRequestBehavior.AllowGet);
                }
            }
            else if (sp.SaleExPk != 0)
            {
                var item = db.Tbl_SaleExpenses.Where(x => x.IsActive == true && x.SaleExPk == sp.SaleExPk).FirstOrDefault();
                if (item == null)
                {
                    results = "Something Error ...";
                    return Json(results, JsonRequestBehavior.AllowGet);
                }

                // Updates change only customer, amount, type and remark; the order number, owner
                // and creation time keep their first values.
                item.customerFk = sp.customerFk;
                item.ExAmounts = sp.ExAmounts;
                item.ExpenseType = sp.ExpenseType;
                item.Remark = sp.Remark;
                db.SaveChanges();
                results = "Expense Record Updated ...";
                return Json(results, JsonRequestBehavior.AllowGet);
            }
            else
            {
                results = "Something Error ...";
                return Json(results, JsonRequestBehavior.AllowGet);
            }


        }


        public ActionResult PaidToSupplier()
        {
            if (Session["UserName2"] != null)
            {
                List<SupplierMaster> spl = db.SupplierMasters.Where(x => x.isactive == true).ToList();
                ViewBag.spl = spl;

                // Every active supplier payment is listed, newest PayDate first, with no filter on
                // the signed-in admin.
                List<VWSupplierPayMaster> cust = db.VWSupplierPayMasters.Where(x => x.IsActive == true).OrderByDescending(x => x.PayDate).ToList();
                ViewBag.cust = cust;

                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        /// <summary>
        /// Only amount and supplier are required; the description, transaction, cheque and pay mode
        /// values are stored as posted, including nulls.
        /// </summary>
        public JsonResult SavePaidSuppAmount(float? amn, int? supfk, string Desc, string transId, string cheqNo, string payMode)
        {
            if (Session["UserName2"] == null)
            {
                return Json("Something Error ...", JsonRequestBehavior.AllowGet);
            }
            if (amn != null && supfk != null)
            {
                Tbl_SuppliearPaidMaster tm = new Tbl_SuppliearPaidMaster()
                {
                    SuppliearFk = supfk,
                    transactioNo = transId,
                    cheqNo = cheqNo,
                    PayMode = payMode,
                    Amount = amn,
                    Desription = Desc,
                    PayDate = Convert.ToDateTime(DateTime.Now, cult),
                    IsActive = true
                };
                db.Tbl_SuppliearPaidMaster.Add(tm);
                db.SaveChanges();
                string results = "Record Added ...";
                return Json(results, JsonRequestBehavior.AllowGet);
            }
            else
            {
                string results = "Something Error ...";
                return Json(results, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
