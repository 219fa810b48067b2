namespace DalvoZo.Core.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DalvoZo.Core.Localization.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toate produsele.
        /// </summary>
        internal static string AllProductsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("AllProductsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Branduri.
        /// </summary>
        internal static string BrandsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("BrandsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact.
        /// </summary>
        internal static string ContactButton_SideMenuPage {
            get {
                return ResourceManager.GetString("ContactButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Concurs.
        /// </summary>
        internal static string ContestButton_SideMenuPage {
            get {
                return ResourceManager.GetString("ContestButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Engleză.
        /// </summary>
        internal static string EnglishLanguageButton_SideMenuPage {
            get {
                return ResourceManager.GetString("EnglishLanguageButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standarde europene.
        /// </summary>
        internal static string EuropeanFundsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("EuropeanFundsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Evenimente.
        /// </summary>
        internal static string EventsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("EventsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Produse noi.
        /// </summary>
        internal static string NewProductsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("NewProductsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Povestea noastră.
        /// </summary>
        internal static string OurStoryButton_SideMenuPage {
            get {
                return ResourceManager.GetString("OurStoryButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parteneri de afaceri.
        /// </summary>
        internal static string PartnersButton_SideMenuPage {
            get {
                return ResourceManager.GetString("PartnersButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reduceri de preț.
        /// </summary>
        internal static string PriceDiscountsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("PriceDiscountsButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Politica de confidențialitate.
        /// </summary>
        internal static string PrivacyPolicyButton_SideMenuPage {
            get {
                return ResourceManager.GetString("PrivacyPolicyButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Politica de retur.
        /// </summary>
        internal static string ReturnPolicyButton_SideMenuPage {
            get {
                return ResourceManager.GetString("ReturnPolicyButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Română.
        /// </summary>
        internal static string RomanianLanguageButton_SideMenuPage {
            get {
                return ResourceManager.GetString("RomanianLanguageButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service-ul nostru.
        /// </summary>
        internal static string ServiceButton_SideMenuPage {
            get {
                return ResourceManager.GetString("ServiceButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Politica service.
        /// </summary>
        internal static string ServicePolicyButton_SideMenuPage {
            get {
                return ResourceManager.GetString("ServicePolicyButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Magazine.
        /// </summary>
        internal static string StoresButton_SideMenuPage {
            get {
                return ResourceManager.GetString("StoresButton_SideMenuPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Termeni și condiții.
        /// </summary>
        internal static string TermsAndConditionsButton_SideMenuPage {
            get {
                return ResourceManager.GetString("TermsAndConditionsButton_SideMenuPage", resourceCulture);
            }
        }
    }
}
