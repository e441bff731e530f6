/*
 * Serves the storefront's public pages and the sign-in entry points for customers, distributors
 * and staff roles. Page actions call Master() first and then fill ViewBag from Entity Framework
 * queries over db, keeping only rows whose IsActive flag is true. Form posts add or look up rows
 * and reply with a short script that shows an alert and moves the browser to another URL, instead
 * of rendering a view. Successful logins put identifying values into Session under keys that
 * differ by role; ChangePassword later reads UID from there, and UserLogout and ChangePassword end
 * the session with Session.Abandon.
 */
namespace CyveDex.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using CyveDex.Models;
    using System.Data.Entity.SqlServer;

    public partial class HomeController : Controller
    {
        /// <summary>
        /// Home page: fills ViewBag with hot products, top products, up to two banners and one
        /// discount banner, each limited to active rows.
        /// </summary>
        public ActionResult Index()
        {
            Master();
            var hotOffers = db.Tbl_Product.Where(x => x.IsHotProduct == true && x.IsActive == true).ToList();

            ViewBag.HotOffers = hotOffers;

            var TopProducts = db.Tbl_Product.Where(x => x.IsTopProduct == true && x.IsActive == true).ToList();

            ViewBag.TopProducts = TopProducts;
            // ToList runs the query, Take(2) keeps the first two rows in the order the database
            // returned them, and only those two are then sorted by BannerPk descending. Five
            // matching banners with keys 1 to 5 returned in key order give 2 then 1, not 5 then 4.
            var banner = db.Tbl_Banner.Where(x => x.BannerActive == true && x.IsActive == true).ToList().Take(2).OrderByDescending(x => x.BannerPk);
            ViewBag.banner = banner;
            // FirstOrDefault gives null when no discount banner is both active and flagged, so the
            // view gets null in that case.
            var DiscountBanner = db.Tbl_DiscountBanner.Where(x => x.BannerActive == true && x.IsActive == true).FirstOrDefault();
            ViewBag.DiscountBanner = DiscountBanner;
            return View();
        }
        public ActionResult AboutUs()
        {
            Master();
            return View();
        }
        [HttpGet]
        public ActionResult ContactUs()
        {
            Master();
            return View();
        }
        /// <summary>
        /// Saves a contact message and always answers with an alert script that returns the browser
        /// to the contact page, on success or failure alike.
        /// </summary>
        [HttpPost]
        public ActionResult ContactUs(Tbl_ContactUs con)
        {
            // A new entity receives only the five form fields; CreatedDate and IsActive are set
            // here on the server rather than taken from the post.
            Tbl_ContactUs c = new Tbl_ContactUs();
            if (con != null)
            {
                c.Name = con.Name;
                c.PhoneNo = con.PhoneNo;
                c.Email = con.Email;
                c.Subject = con.Subject;
                c.Message = con.Message;
                c.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                c.IsActive = true;
                db.Tbl_ContactUs.Add(c);
                db.SaveChanges();
                return Content("<script>alert('Thanks for Contact Us as soon as we contact you ');" +
                   "window.location.href='/Home/ContactUs'</script>");
            }
            else
            {
                // Reached only when the bound model is null; nothing is written in that case.
                return Content("<script>alert('Contact failed! Please Contact Try Again... ');" +
                "window.location.href='/Home/ContactUs'</script>");
            }
        }
        [HttpGet]
        public ActionResult LoginAndSignUp()
        {
            Master();
            return View();
        }
        /// <summary>
        /// Customer sign-up: rejects an email that already has an active account, otherwise saves a
        /// registration row and then a default address row linked to it.
        /// </summary>
        [HttpPost]
        public ActionResult LoginAndSignUp(Tbl_Registration user,Tbl_Address add,string lName,string mName)
        {
            
            Tbl_Registration tb = new Tbl_Registration();
            // Only active rows count, so an email whose earlier rows are all inactive can register
            // again.
            var chk = db.Tbl_Registration.Where(x => x.Email== user.Email && x.IsActive == true).ToList();
            if (chk.Count>0)
            {
                return Content("<script>alert('Account! Allready existed');" +
                  "window.location.href='/Home/LoginAndSignUp';</script>");
            }
            else
            {


                // Name and Email are the only fields required here; the other registration fields
                // are copied even when null.
                if (user.Name != null && user.Email != null)
                {
                    // Random.Next excludes its upper bound, so the suffix is a five-digit number
                    // from 10000 to 99998.
                    var rnd = (new Random()).Next(10000, 99999);
                 
                    var text = user.Name;
                    string first = text.Substring(0, 1);
                    string middle = string.IsNullOrEmpty(mName) ? "" : mName.Substring(0, 1);
                    string last = string.IsNullOrEmpty(lName) ? "" : lName.Substring(0, 1);
                    // Empty or null name parts are dropped before joining; Name "ravi", mName
                    // "kumar" and no lName give "ravi kumar".
                    tb.Name = string.Join(" ", new[] { user.Name, mName, lName }.Where(x => !string.IsNullOrEmpty(x)));
                    // Initials plus the random suffix, upper-cased: "ravi", "kumar", no last name
                    // and 45678 give "RK45678".
                    tb.uniqId = (first + middle + last + rnd).ToUpper();
                    tb.PhoneNo =user.PhoneNo;
                    tb.Email = user.Email;
                    tb.Password = user.Password;
                    tb.District = user.District;
                    tb.City = user.City;
                    tb.PinCode = user.PinCode;
                    tb.HouseNo = user.HouseNo;
                    tb.Locality = user.Locality;
                    tb.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                    tb.IsActive = true;

                    db.Tbl_Registration.Add(tb);
                    // Saving here comes before the address is built, so tb.UID already holds the
                    // key the database assigned when it is copied into the address.
                    db.SaveChanges();

                    // The address comes from the separately bound add model, not from the address
                    // fields just stored on the registration, and is marked as the user's default.
                    Tbl_Address ads = new Tbl_Address();
                    ads.UserFk = tb.UID;
                    ads.HouseNo = add.HouseNo;
                    ads.District = add.District;
                    ads.City = add.City;
                    ads.Pincode =add.Pincode ;
                    ads.Locality = add.Locality;
                    ads.IsDefault = true;
                    ads.CreatedDate = Convert.ToDateTime(DateTime.Now, cult);
                    ads.IsActive = true;
                    db.Tbl_Address.Add(ads);
                    db.SaveChanges();
                    return Content("<script>alert('Congratulation! Your registration success');" +
                    "window.location.href='/Home/LoginAndSignUp';</script>");
                }
                else
                {
                    return Content("<script>alert('Your registration failed!');" +
                   "window.location.href='/Home/LoginAndSignUp';</script>");
                }
            }
        }
        [HttpGet]
        public ActionResult Login()
        {
            Master();
            return View();
        }

        /// <summary>
        /// Distributor sign-in form; unlike most pages here it does not call Master().
        /// </summary>
        public ActionResult Distributor_Login()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Distributor_Login(string UserId, string Password)
        {
            // Matches the email column against UserId and the password column exactly, among
            // active distributors only.
            var distributor = db.Tbl_Distributor.Where(x => x.IsActive == true && x.emailOfDist == UserId && x.passwordOfDist == Password).FirstOrDefault();
            if (distributor != null)
            {
                // The dist and dpk session keys carry the distributor's name and primary key for
                // the distributor pages that follow.
                Session["dist"] = distributor.nameOfDist;
                Session["dpk"] = distributor.dist_pk;
                return Content("<script>alert('Welcome to Distributor Zone');" +
                "window.location.href='/Dis_Inventory/Dashboard'</script>");
            }
            else
            {
                return Content("<script>alert('Invalid User id and password');" +
                "window.location.href='/Home/Distributor_Login'</script>");

            }
        }

        /// <summary>
        /// Customer login; on success Email, Name and UID go into Session, and UID is the key
        /// ChangePassword relies on.
        /// </summary>
        [HttpPost]
        public ActionResult UserLogin(string Email, string Password)
        {
            var user = db.Tbl_Registration.Where(x => x.Email == Email && x.Password == Password && x.IsActive == true).FirstOrDefault();
            if (user != null)
            {
                Session["Email"] = user.Email;
                Session["Name"] = user.Name;
                Session["UID"] = user.UID;


                return Content("<script>alert('Welcome to user zone');" +
                "window.location.href='/Home/Index';</script>");
            }
            else
            {
                return Content("<script>alert('Please check your Email and Password!');" +
                "window.location.href='/Home/Login';</script>");
            }
        }
        public ActionResult UserLogout()
        {
            // Abandon drops every session key at once, so staff, distributor and customer logins
            // held in the same session all end together.
            Session.Abandon();
            return Content("<script>alert('Logout Successfully!');" +
             "window.location.href='/Home/Index'</script>");
        }
        /// <summary>
        /// Only a session holding Email sees the form; anyone else goes back to the home page.
        /// </summary>
        [HttpGet]
        public ActionResult ChangePassword()
        {
            Master();
            if (Session["Email"] != null)
            {
                ViewBag.UserId = Session["UID"];
                return View();
            }
            else
            {
                return RedirectToAction("Index", "Home");
            }
        }
        /// <summary>
        /// Which account changes is decided by Session["UID"], not by the posted UserId value.
        /// </summary>
        [HttpPost]
        public ActionResult ChangePassword(string Password2, string UserId)
        {
            // Without a UID in session nothing is changed and the browser goes back to the form.
            if (Session["UID"] == null)
            {
                return Content("<script>alert('Password Not Changed');" +
                "window.location.href='/Home/ChangePassword'</script>");
            }
            int Id = Convert.ToInt32(Session["UID"]);
            var user = db.Tbl_Registration.Where(x => x.IsActive == true && x.UID == Id).FirstOrDefault();
            if (user != null)
            {
                // The tracked entity is changed in place, so SaveChanges writes only this update.
                user.Password = Password2;
                db.SaveChanges();
                // Ending the session after the change makes the user sign in again with the new
                // password, which is why the script redirects to Login.
                Session.Abandon();
                return Content("<script>alert('Your Password Changed');" +
                  "window.location.href='/Home/Login'</script>");
            }
            else
            {
                return Content("<script>alert('Password Not Changed');" +
                "window.location.href='/Home/ChangePassword'</script>");
            }
        }
        [HttpGet]
        public ActionResult AdminLogin()
        {
            Master();
            return View();
        }
        /// <summary>
        /// The user value picks the role. Five roles check Tbl_AdminLogin with a matching
        /// AdminType, Delivery checks Tbl_DeliveryManMaster, and any other value gets the
        /// invalid-login reply.
        /// </summary>
        [HttpPost]
        public ActionResult AdminLogin(string UserId,string Password,string user)
        {
            if(user == "Admin")
            {
                // AdminType must equal the chosen role, so valid credentials entered under the
                // wrong role fail.
                var admin = db.Tbl_AdminLogin.Where(x => x.Email == UserId && x.Password == Password && x.IsActive == true && x.AdminType == "Admin").FirstOrDefault();
                if (admin != null)
                {
                    // Each staff role keeps its name under its own key (UserName, UserName2 to
                    // UserName5), while AdEmail and AdminId are shared by all five.
                    Session["UserName"] = admin.Name;
                    Session["AdminId"] = admin.AdminIdPk;
                    Session["AdEmail"] = admin.Email;
                    return Content("<script>alert('Welcome to Admin Zone');" +
                    "window.location.href='/Admin/DashBoard'</script>");
                }
                else
                {
                    return Content("<script>alert('Invalid User id and password');" +
                    "window.location.href='/Home/AdminLogin'</script>");
                }
            }else if(user == "Delivery")
            {
                // Delivery staff are matched on delEmail and delpass instead of the admin table.
                var dm = db.Tbl_DeliveryManMaster.Where(x => x.IsActive == true && x.delEmail == UserId && x.delpass == Password).FirstOrDefault();
                if (dm != null)
                {
                    // Despite its key, dlName stores the delivery man's email; dlpk holds his
                    // primary key.
                    Session["dlName"] = dm.delEmail;
                    Session["dlpk"] = dm.DeliveryManPk;
                    return Content("<script>alert('Welcome to Delivery Zone');" +
                    "window.location.href='/DeliveryMaster/DashBoard'</script>");
                }
                else
                {
                    return Content("<script>alert('Invalid User id and password');" +
                    "window.location.href='/Home/AdminLogin'</script>");

                }
            }else if(user == "Finance Manager")
            {
                var admin = db.Tbl_AdminLogin.Where(x => x.Email == UserId && x.Password == Password && x.IsActive == true && x.AdminType == "Finance Manager").FirstOrDefault();
                if(admin!= null)
                {
                    Session["UserName2"] = admin.Name;
                    Session["AdEmail"] = admin.Email;
                    Session["AdminId"] = admin.AdminIdPk;
                    return Content("<script>alert('Welcome to Finance Zone');" +
                    "window.location.href='/Admin_Finance/DashBoard'</script>");
                }
                else
                {
                    return Content("<script>alert('Invalid User id and password');" +
                    "window.location.href='/Home/AdminLogin'</script>");
                }
            }else if(user == "Inventory Manager")
            {
                var admin = db.Tbl_AdminLogin.Where(x => x.Email == UserId && x.Password == Password && x.IsActive == true && x.AdminType == "Inventory Manager").FirstOrDefault(); 
                if(admin!=null)
                {
                    Session["AdEmail"] = admin.Email;
                    Session["UserName3"] = admin.Name;
                    Session["AdminId"] = admin.AdminIdPk;
                    return Content("<script>alert('Welcome to Inventory Zone');" +
                  "window.location.href='/Inventory/In_DashbOard'</script>");
                }
                else
                {
                    return Content("<script>alert('Invalid User id and password');" +
                    "window.location.href='/Home/AdminLogin'</script>");
                }
            }else if(user == "CRM Manager")
            {
                var admin = db.Tbl_AdminLogin.Where(x => x.Email == UserId && x.Password == Password && x.IsActive == true && x.AdminType == "CRM Manager").FirstOrDefault();
                if(admin!=null)
                {
                    Session["UserName4"] = admin.Name;
                    Session["AdEmail"] = admin.Email;
                    Session["AdminId"] = admin.AdminIdPk;
                    return Content("<script>alert('Welcome to CRM Zone');" +
                   "window.location.href='/Admin_CRM/DashBoard'</script>");
                }
                else
                {

                    return Content("<script>alert('Invalid User id and password');" +
                    "window.location.href='/Home/AdminLogin'</script>");
                }
            }else if(user == "Admin Head")
            {
                var admin = db.Tbl_AdminLogin.Where(x => x.Email == UserId && x.Password == Password && x.IsActive == true && x.AdminType == "Admin Head").FirstOrDefault();
                if(admin!=null)
                {
                    Session["UserName5"] = admin.Name;
                    Session["AdEmail"] = admin.Email;
                    Session["AdminId"] = admin.AdminIdPk;
                    return Content("<script>alert('Welcome to Admin Head  Zone');" +
                 "window.location.href='/AdminHead/DashBoard'</script>");
                }
                else
                {
                    return Content("<script>alert('Invalid User id and password');" +
                   "window.location.href='/Home/AdminLogin'</script>");
                }
            }else
            {
                // Any role value not listed above, including null, ends here without a database
                // query.
                return Content("<script>alert('Invalid User id and password');" +
               "window.location.href='/Home/AdminLogin'</script>");
            }
            
        }
        /// <summary>
        /// Best-deals page: the first banner that is both active and flagged, or null, plus every
        /// active product marked as a best deal.
        /// </summary>
        [HttpGet]
        public ActionResult BestDeals()
        {
            Master();
            var banner = db.Tbl_BestDealBanner.Where(x => x.IsActive == true && x.ActiveBanner == true).FirstOrDefault();
            ViewBag.BestDealBanner = banner;
            var products = db.Tbl_Product.Where(x=> x.IsActive == true && x.IsBestDealProduct == true).ToList();
            ViewBag.BestDealProducts = products;
            return View();
        }
       
    }
}
