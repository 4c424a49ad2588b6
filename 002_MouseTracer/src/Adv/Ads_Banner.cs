using System;
using System.Threading.Tasks;

using System.Drawing.Imaging;


using Newtonsoft.Json;
using System.Net.Http;
using System.Windows;

using MouseTracer.Data;

namespace MouseTracer.Adv
{
    public class Ads_Banner
    {
        public async Task<bool> GetAdsInfo()
        {
            using (var client = new HttpClient())
            {
                try
                {
                    var response = await client.GetAsync("https://ads-service.example/get-ads-info-API_KEY_PLACEHOLDER");
                    response.EnsureSuccessStatusCode();

                    var responseBody = await response.Content.ReadAsStringAsync();
                    dynamic rcvinfo = JsonConvert.DeserializeObject(responseBody);
                    
                    Program_Settings._AdsUrl = rcvinfo.AdsUrl;
                    Program_Settings._ShopLink = rcvinfo.ShopLink;

                    return true;
                }
                catch(Exception e)
                {
                    System.Windows.MessageBox.Show("에러: " + e.ToString());
                    return false;
                }
            }
        }
    }    
}
