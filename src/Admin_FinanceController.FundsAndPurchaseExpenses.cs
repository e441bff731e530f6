/*
 * Admin finance actions that record fund payments against orders or bulk invoices, and create,
 * edit, list and soft-delete purchase expenses, plus soft-delete sale expenses. Each action first
 * checks Session["UserName2"], and the integer in Session["AdminId"] is stamped on new rows
 * together with the literal "Admin" as owner. The save and delete actions answer with a plain JSON
 * message string, while the page actions fill ViewBag lists for their views.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;

namespace CyveDex.Controllers
{
    public partial class Admin_FinanceController : Controller
    {
        //-------------------------AddFund---------------------------------
        public ActionResult AddFund()
        {

            // A non-null Session["UserName2"] is the only sign-in test; without it the admin is
            // sent to Home/AdminLogin.
            if (Session["UserName2"] != null)
            {
                int sessionadmfk = Convert.ToInt32(Session["AdminId"]);

                // Customers are active registrations, newest first; the fund list shows rows of
                // every admin (FundMaster "Admin"), not only the current one.
                var users = db.Tbl_Registration.Where(x => x.IsActive == true).OrderByDescending(x => x.CreatedDate).ToList();
                ViewBag.cust = users;

                var dist = db.Tbl_Distributor.Where(x => x.IsActive == true).ToList();
                ViewBag.dist = dist;

                var list = db.vw_Fund2_master.Where(x => x.FundMaster == "Admin").ToList();
                ViewBag.req = list;

                return View();
            }
            return RedirectToAction("AdminLogin", "Home");

        }

        [HttpPost]
        public ActionResult SaveAddFund(PaymentMaster rec)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            int sessionadmfk = Convert.ToInt32(Session["AdminId"]);

            string message = ""; PaymentMaster pm = new PaymentMaster();
            // The duplicate check counts only existing payments with order_no of 1000 or more, so
            // order 500 may be paid twice while order 1500 may not.
            int oredrno = Convert.ToInt32(rec.order_no);
            var ordernoexist = db.PaymentMasters.Where(x => x.order_no == oredrno && x.order_no >= 1000).Count();
            if (ordernoexist == 0)
            {
                // The payment is accepted if any one of these three lookups finds a row; the two
                // bulk-invoice lookups match on customer or distributor only, not on the order
                // number.
                var order = db.Tbl_Order.Where(x => x.OrderNo == oredrno).FirstOrDefault();
                var ordernobulk = db.Tbl_BulkInvoiceMaster.Where(x => x.UserPk == rec.cust_FK && x.IsActive == true).FirstOrDefault();
                var ordernoDistb = db.Tbl_BulkInvoiceMaster.Where(x => x.DistFk == rec.DistFk && x.IsActive == true).FirstOrDefault();

                // For example, order_no 2000 with no Tbl_Order row still passes when cust_FK has
                // any active bulk invoice.
                if (order != null || ordernobulk != null || ordernoDistb != null)
                {


                    pm.order_no = rec.order_no;
                    pm.fund_type = rec.fund_type;
                    pm.PayMode = rec.PayMode;
                    pm.cust_FK = rec.cust_FK;
                    pm.DistFk = rec.DistFk;

                    // The fund_type strings must match exactly; other types store neither a
                    // transaction id nor a cheque number.
                    if (pm.fund_type == "Online Transaction")
                    {
                        pm.transactid = rec.transactid;
                    }
                    if (pm.fund_type == "By Cheque")
                    {
                        pm.chequeno = rec.chequeno;
                    }
                    pm.FundMaster = "Admin";
                    pm.FundMasterFk = sessionadmfk;
                    pm.amount = rec.amount;
                    pm.amountfigure = rec.amountfigure;
                    // transferdate is parsed with the culture in cult, so the posted date text
                    // must follow that culture's format.
                    pm.transferdate = Convert.ToDateTime(rec.transferdate, cult);
                    pm.cdate = Convert.ToDateTime(DateTime.Now, cult);

                    db.PaymentMasters.Add(pm);
                    db.SaveChanges();
                    message = "Payment detail successfully added";
                    return Json(message, JsonRequestBehavior.AllowGet);
                }
                else
                {
                    message = "An order No. Or User  Does Not Exist.";
                    return Json(message, JsonRequestBehavior.AllowGet);
                }
            }
            else
            {
                message = "This Order No. Already Exist. ! Please Add Another Order No.";
                return Json(message, JsonRequestBehavior.AllowGet);
            }
        }




        //-------------------------AddExpense/PurchaseExpenses---------------------------------
        //-------------------------ViewExpense/PurchaseExpenses---------------------------------
        public ActionResult PurchaseExpense(int? pk)
        {
            if (Session["UserName2"] != null)
            {
                int adpk = Convert.ToInt32(Session["AdminId"]);

                var supp = db.SupplierMasters.Where(x => x.isactive == true).ToList();
                ViewBag.spl = supp;

                var users = db.Tbl_Registration.Where(x => x.IsActive == true).OrderByDescending(x => x.CreatedDate).ToList();
                ViewBag.cust = users;

                // Only active expenses owned by the signed-in admin (MasterBy "Admin" and MasterFk
                // equal to AdminId) are listed.
                var list = db.vw_Purchase_expenses_master.Where(x => x.MasterBy == "Admin" && x.MasterFk == adpk && x.IsActive == true).ToList();
                ViewBag.req = list;
                // With pk given, the action returns that row as JSON instead of the view; it
                // searches the list already loaded in memory, so a pk that is inactive or owned by
                // another admin yields null.
                if (pk != null)
                {
                    var item = list.Where(x => x.IsActive == true && x.PurchaseExpensePk == pk).FirstOrDefault();
                    return Json(item, JsonRequestBehavior.AllowGet);
                }
                return View();
            }
            return RedirectToAction("AdminLogin", "Home");

        }
        public JsonResult SavePurchaseExpense(Tbl_PurchaseExpenses pr)
        {
            if (Session["UserName2"] == null)
            {
                // When the admin is not signed in, this action answers with a JSON message rather
                // than a redirect.
                return Json("Something Errore ...", JsonRequestBehavior.AllowGet);
            }

            string message = "";
            // A PurchaseExpensePk of 0 means create a new expense; any other value edits the
            // existing row.
            if (pr.PurchaseExpensePk == 0)
            {
                // Only active expenses block reuse of an order number, so an order whose expense
                // was deleted can get a new one.
                var list = db.Tbl_PurchaseExpenses.Where(x => x.IsActive == true && x.orderNo == pr.orderNo).ToList();
                if (list.Count == 0)
                {
                    int adpk = Convert.ToInt32(Session["AdminId"]);
                    var order = db.Tbl_Order.Where(x => x.OrderNo == pr.orderNo).FirstOrDefault();
                    // SingleOrDefault throws if more than one active, Complete bulk invoice
                    // carries this order number.
                    var orderbulk = db.Tbl_BulkInvoiceMaster.Where(x => x.OrderNo == pr.orderNo && x.IsActive == true && x.Status == "Complete").SingleOrDefault();

                    if (order != null || orderbulk != null)
                    {
                        Tbl_PurchaseExpenses pe = new Tbl_PurchaseExpenses();
                        pe.MasterFk = adpk;
                        pe.MasterBy = "Admin";
                        // Both lookups matched on pr.orderNo, so whichever is found stores that
                        // same number; the bulk check runs last.
                        if (order != null)
                        {
                            pe.orderNo = order.OrderNo;
                        }
                        if (orderbulk != null)
                        {
                            pe.orderNo = orderbulk.OrderNo;
                        }
                        pe.ExAmount = pr.ExAmount;
                        pe.customerFk = pr.customerFk;
                        pe.supllierFk = pr.supllierFk;
                        pe.ExpenseType = pr.ExpenseType;
                        pe.Remark = pr.Remark;
                        // cdate is set only on creation; the edit branch leaves cdate, orderNo and
                        // the owner fields as they were.
                        pe.cdate = Convert.ToDateTime(DateTime.Now, cult);
                        pe.IsActive = true;
                        db.Tbl_PurchaseExpenses.Add(pe);
                        db.SaveChanges();
                        message = "Expense Record Saved ...";
                        return Json(message, JsonRequestBehavior.AllowGet);

                    }
                    else
                    {
                        message = "An Order No Does Not Exist...";
                        return Json(message, JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    message = "This Order No. Already Exist. ! Please Add Another Order No ...";
                    return Json(message, JsonRequestBehavior.AllowGet);

                }
            }
            else if (pr.PurchaseExpensePk != 0)
            {
                // Editing is limited to active rows and copies just the amount, customer,
                // supplier, type and remark.
                var item = db.Tbl_PurchaseExpenses.Where(x => x.IsActive == true && x.PurchaseExpensePk == pr.PurchaseExpensePk).FirstOrDefault();

                item.ExAmount = pr.ExAmount;
                item.customerFk = pr.customerFk;
                item.supllierFk = pr.supllierFk;
                item.ExpenseType = pr.ExpenseType;
                item.Remark = pr.Remark;
                db.SaveChanges();
                message = "Expense Record Saved ...";
                return Json(message, JsonRequestBehavior.AllowGet);
            }
            else
            {
                message = "Something Errore ...";
                return Json(message, JsonRequestBehavior.AllowGet);
            }


        }

        /// <summary>
        /// Deletion is soft: the row's IsActive is set to false, which hides it from the lists
        /// above and frees its order number for a new purchase expense.
        /// </summary>
        public ActionResult Delete(int? purchaseExpense, int? SaleExpsense)
        {
            if (Session["UserName2"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // If both ids are supplied, only the purchase expense is deactivated.
            if (purchaseExpense != null)
            {
                var item = db.Tbl_PurchaseExpenses.Where(x => x.IsActive == true && x.PurchaseExpensePk == purchaseExpense).FirstOrDefault();
                item.IsActive = false;
                db.SaveChanges();
                string message = "Record Deleted ...";
                return Json(message, JsonRequestBehavior.AllowGet);
            }
            else if (SaleExpsense != null)
            {
                var item = db.Tbl_SaleExpenses.Where(x => x.IsActive == true && x.SaleExPk == SaleExpsense).FirstOrDefault();
                item.IsActive = false;
                db.SaveChanges();
                string message = "Record Deleted ...";
                return Json(message, JsonRequestBehavior.AllowGet);
            }
            else
            {
                // With neither id supplied, nothing is changed and an error message is returned.
                string message = "Something Error !!!";
                return Json(message, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
