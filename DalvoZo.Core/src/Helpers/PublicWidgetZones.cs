/*
 * Names the widget zones as fixed string keys, so callers share one spelling for each zone. Most
 * are lowercase snake-case literals. ProductsAlsoPurchased and RelatedProducts are the exception:
 * they return their own property names.
 */
namespace DalvoZo.Core.Helpers
{
    public static class PublicWidgetZones
    {
        public static string BannerHomepage1 => "banner_homepage_1";

        public static string BannerHomepage2 => "banner_homepage_2";

        public static string BannerHomepage3 => "banner_homepage_3";

        public static string CarouselAcademyPage => "carousel_academy_page";

        public static string CarouselCart => "carousel_cart";

        public static string Homepage1 => "homepage_1";

        public static string Homepage2 => "homepage_2";

        public static string HomepageBeforeBestSellers => "home_page_before_best_sellers";

        public static string HomepageBeforeCategories => "home_page_before_categories";

        public static string HomepageBeforeNews => "home_page_before_news";

        public static string HomepageBeforePoll => "home_page_before_poll";

        public static string HomepageBeforeProducts => "home_page_before_products";

        public static string HomepageTop => "home_page_top";

        public static string LandingPage => "landing_page";

        public static string LeftSideColumnBefore => "left_side_column_before";

        public static string LogoLandingPage => "logo_landing_page";

        public static string ProductsAlsoPurchased => nameof(ProductsAlsoPurchased);

        public static string RelatedProducts => nameof(RelatedProducts);

        public static string TestimonialsImage => "testimonials_image";
    }
}
