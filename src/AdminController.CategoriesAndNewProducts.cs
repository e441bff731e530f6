/*
 * Backs the admin screens for preparing a bulk order for one customer, managing product categories
 * and adding new products, all through the shared db context of the partial controller. Every
 * action first checks Session["UserName"] and sends the browser to the admin login page when it is
 * missing. Categories are soft-deleted by clearing IsActive, and the listings here read only
 * active rows. Form posts answer with a small script that shows an alert and then navigates,
 * except the category filter post, which renders the view. Adding a product saves three rows in
 * turn (product, stock record, image set), because the later rows need the key generated for the
 * first.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using CyveDex.Models;
using Spire.Xls;
using System.Data.OleDb;
using System.Data;
using System.IO;


namespace CyveDex.Controllers
{
    public partial class AdminController : Controller
    {
        #region ***** BulkOrder By Admin *******
        /// <summary>
        /// Fills ViewBag for the bulk order page: every active product, plus the registration,
        /// payment rows and active bulk invoices that belong to UserId.
        /// </summary>
        public ActionResult BulkOrderByAdmin(int? UserId)
        {

            if (Session["UserName"] != null)
            {
                var data = db.Tbl_Product.Where(x => x.IsActive == true).ToList();
                ViewBag.prd = data;
                ViewBag.user = UserId;
                // FirstOrDefault gives null when UserId has no active registration, so the view
                // receives a null ViewBag.data in that case.
                var customer = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == UserId).FirstOrDefault();
                ViewBag.data = customer;
                var inst = db.PaymentMasters.Where(x => x.cust_FK == UserId).ToList();
                ViewBag.inst = inst;

                var inv = db.Tbl_BulkInvoiceMaster.Where(x => x.IsActive == true && x.UserPk==UserId).ToList();
                ViewBag.inv = inv;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        #endregion

        #region ***** Product Category *******
        [HttpGet]
        public ActionResult ProductCategory()
        {
            if (Session["UserName"] != null)
            {
                var data = db.Tbl_ProductCategory.Where(x => x.IsActive == true).ToList();
                ViewBag.data = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }
        /// <summary>
        /// When btn is "submit" this creates a category; any other value treats the post as a
        /// Year/Month filter over the existing list.
        /// </summary>
        [HttpPost]
        public ActionResult ProductCategory(Tbl_ProductCategory category, string btn, int? Year, int? Month)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            Tbl_ProductCategory pd = new Tbl_ProductCategory();
            if (btn == "submit")
            {
                // Only CategoryName is required; Description is copied as sent and may be null.
                if (category.CategoryName != null)
                {
                    pd.CategoryName = category.CategoryName;
                    pd.Description = category.Description;
                    pd.CreatedDate = Convert.ToDateTime(System.DateTime.Now, cult);
                    pd.IsActive = true;
                    db.Tbl_ProductCategory.Add(pd);
                    db.SaveChanges();

                    return Content("<script>alert('Product Category Created Successfully');window.location.href='/Admin/ProductCategory'</script>");
                }
                else
                {
                    return Content("<script>alert('Product Category Not Created!');window.location.href='/Admin/ProductCategory'</script>");
                }
            }
            else
            {
                // The three checks are independent, and a lifted comparison with null is false.
                // Year=2024, Month=3 lists categories created in March 2024; 0/0 lists all of
                // them; null/null lists the current month. Mixed input such as Year=2024 with
                // Month=0 matches no branch, so ViewBag.data is left unset.
                if (Year > 0 && Month > 0)
                {
                    var data = db.Tbl_ProductCategory.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == Year && x.CreatedDate.Value.Month == Month).ToList();
                    ViewBag.data = data;
                }
                if (Year == 0 && Month == 0)
                {
                    var data = db.Tbl_ProductCategory.Where(x => x.IsActive == true).ToList();
                    ViewBag.data = data;
                }
                if (Year == null && Month == null)
                {
                    var data = db.Tbl_ProductCategory.Where(x => x.IsActive == true && x.CreatedDate.Value.Year == DateTime.Now.Year && x.CreatedDate.Value.Month == DateTime.Now.Month).ToList();
                    ViewBag.data = data;
                }

                return View();
            }
        }

        /// <summary>
        /// Soft delete: the row stays in the table with IsActive false, so it drops out of every
        /// listing here. A null or non-positive id reports "Item not found", while an id that is
        /// unknown or already inactive reports "Not Deleted".
        /// </summary>
        public ActionResult DeleteCategory(int? CategoryId)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            if (CategoryId > 0)
            {
                // SingleOrDefault throws if more than one active row shares the same CatePk.
                Tbl_ProductCategory category = db.Tbl_ProductCategory.Where(x => x.CatePk == CategoryId && x.IsActive == true).SingleOrDefault();
                if (category != null)
                {
                    category.IsActive = false;
                    db.SaveChanges();

                    return Content("<script>alert('Product Category Deleted!');window.location.href='/Admin/ProductCategory';</script>");
                }
                else
                {
                    return Content("<script>alert('Product Category Not Deleted!');window.location.href='/Admin/ProductCategory';</script>");
                }
            }
            else
            {
                return Content("<script>alert('Item not found!');window.location.href='/Admin/ProductCategory';</script>");
            }

        }

        [HttpGet]
        public ActionResult EditProductCategory(int? CategoryId)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // A null, unknown or inactive id leaves ViewBag.Editdata null for the view.
            var data = db.Tbl_ProductCategory.Where(x => x.CatePk == CategoryId && x.IsActive == true).SingleOrDefault();
            ViewBag.Editdata = data;
            return View();
        }

        [HttpPost]
        public ActionResult EditProductCategory(Tbl_ProductCategory category, string CatePk)
        {
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }
            // The key arrives as form text. Convert.ToInt32 turns null into 0 and throws
            // FormatException on non-numeric text.
            int catpk = Convert.ToInt32(CatePk);
            Tbl_ProductCategory ctry = db.Tbl_ProductCategory.Where(x => x.IsActive == true && x.CatePk == catpk).SingleOrDefault();
            if (ctry != null)
            {
                // Only name and description change; CreatedDate and IsActive keep their stored
                // values. Unlike creation, a null name is accepted here.
                ctry.CategoryName = category.CategoryName;
                ctry.Description = category.Description;
                db.SaveChanges();

                return Content("<script>alert('Product Category Updated!');window.location.href='/Admin/ProductCategory'</script>");
            }
            else
            {
                return Content("<script>alert('Product Category Not Updated!');window.location.href='/Admin/ProductCategory'</script>");
            }
        }

        #endregion

        #region  *********Product *************
        [HttpGet]
        public ActionResult Product()
        {
            if (Session["UserName"] != null)
            {
                // Active categories feed the category choice on the new-product form.
                var data = db.Tbl_ProductCategory.Where(x => x.IsActive == true).ToList();
                ViewBag.CatLst = data;
                return View();
            }
            else
            {
                return RedirectToAction("AdminLogin", "Home");
            }
        }

        [HttpPost]

        public ActionResult Product(Tbl_Product product, HttpPostedFileBase ProductImage, Tbl_ProductMultipleImages PMImages,
            HttpPostedFileBase ProductImage1, HttpPostedFileBase ProductImage2, HttpPostedFileBase ProductImage3, HttpPostedFileBase ProductImage4)
        {
            // Requires ProductName; the main image and the four extra images are optional.
            if (Session["UserName"] == null)
            {
                return RedirectToAction("AdminLogin", "Home");
            }

            Tbl_Product pd = new Tbl_Product();

            string filePath = "";
            string Pimg1 = "";
            string Pimg2 = "";
            string Pimg3 = "";
            string Pimg4 = "";
            // Convert.ToInt32 gives 0 when Session["AdminId"] is absent, and that 0 is then stored
            // as orderMasterFk on the stock row.
            int adminId = Convert.ToInt32(Session["AdminId"]);

            if (product.ProductName != null)
            {
                // A file is stored only when it is non-empty and Upload.IsPicture accepts it;
                // otherwise filePath stays "" and the product is saved with an empty ProductImage.
                if (ProductImage != null && ProductImage.ContentLength > 0 && Upload.IsPicture(ProductImage))
                {
                    string fileName = Upload.Name(ProductImage);
                    // Server.MapPath turns the site-relative folder into a disk path for SaveAs,
                    // while the site-relative form is what goes into the database.
                    string path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    filePath = "/ProductImages/" + fileName;
                    ProductImage.SaveAs(path);
                }
                pd.ProductName = product.ProductName;
                pd.Price = product.Price;
                pd.CateFk = product.CateFk;
                pd.Quantity = product.Quantity;
                pd.Discount = product.Discount;
                pd.Description = product.Description;
                pd.ProductImage = filePath;
                pd.CreatedDate = Convert.ToDateTime(System.DateTime.Now, cult);
                pd.IsActive = true;
                db.Tbl_Product.Add(pd);
                // This save assigns pd.ProductPk, which the stock row and the image row below both
                // reference, so it must happen before either is built.
                db.SaveChanges();


                // Opening stock record for the new product: available quantity starts at the
                // entered Quantity, the minimum is fixed at 10, and orderBy "Admin" with the admin
                // id records who created it.
                var mst = new Tbl_AvailableProdQntt();
                mst.productFk = pd.ProductPk;
                mst.availQntt = pd.Quantity;
                mst.minQntt = 10;
                mst.orderBy = "Admin";
                mst.orderMasterFk = adminId;
                mst.IsActive = true;
                mst.cdate = Convert.ToDateTime(System.DateTime.Now, cult);
                db.Tbl_AvailableProdQntt.Add(mst);
                db.SaveChanges();


                // One image-set row is added for each new product, even when none of the four
                // uploads is accepted.
                Tbl_ProductMultipleImages pm = new Tbl_ProductMultipleImages();
                // The four optional uploads go through the same picture check and the same folder
                // as the main image, and each fills its own path variable.
                if (ProductImage1 != null && ProductImage1.ContentLength > 0 && Upload.IsPicture(ProductImage1))
                {
                    string fileName = Upload.Name(ProductImage1);
                    string path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    Pimg1 = "/ProductImages/" + fileName;
                    ProductImage1.SaveAs(path);
                }
                if (ProductImage2 != null && ProductImage2.ContentLength > 0 && Upload.IsPicture(ProductImage2))
                {
                    string fileName = Upload.Name(ProductImage2);
                    string path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    Pimg2 = "/ProductImages/" + fileName;
                    ProductImage2.SaveAs(path);
                }
                if (ProductImage3 != null && ProductImage3.ContentLength > 0 && Upload.IsPicture(ProductImage3))
                {
                    string fileName = Upload.Name(ProductImage3);
                    string path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    Pimg3 = "/ProductImages/" + fileName;
                    ProductImage3.SaveAs(path);
                }
                if (ProductImage4 != null && ProductImage4.ContentLength > 0 && Upload.IsPicture(ProductImage4))
                {
                    string fileName = Upload.Name(ProductImage4);
                    string path = Path.Combine(Server.MapPath("/ProductImages/"), fileName);
                    Pimg4 = "/ProductImages/" + fileName;
                    ProductImage4.SaveAs(path);
                }
                pm.ProductFk = pd.ProductPk;
                // Empty paths are skipped so the matching ImageN column keeps its default instead
                // of an empty string.
                if (Pimg1 != "")
                    pm.Image1 = Pimg1;
                if (Pimg2 != "")
                    pm.Image2 = Pimg2;
                if (Pimg3 != "")
                    pm.Image3 = Pimg3;
                if (Pimg4 != "")
                    pm.Image4 = Pimg4;
                pm.CreatedDate = Convert.ToDateTime(System.DateTime.Now, cult);
                pm.IsActive = true;
                db.Tbl_ProductMultipleImages.Add(pm);
                db.SaveChanges();

                // After the three saves the browser moves on to the full product list.
                return Content("<script>alert('Product Added!');window.location.href='/Admin/GetAllProduct'</script>");
            }
            else
            {
                return Content("<script>alert('Product Not Added!');window.location.href='/Admin/Product'</script>");
            }
        }
        #endregion

    }
}
