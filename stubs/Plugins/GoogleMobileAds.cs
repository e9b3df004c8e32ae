// Stand-in for the Google Mobile Ads plug-in: the namespace alone, which LevelManager names.
namespace GoogleMobileAds.Api
{
}
