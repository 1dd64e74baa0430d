/*
 * Sends one WhatsApp text with a single multipart POST and returns the response body. On any
 * failure it returns a string starting with "HATA : " instead of throwing.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Lib
{
	public class WhatsApp
	{
		public static async Task<string> Gonder(string Numara,string Message)
        {
			try
			{
				using var client = new HttpClient();
				using var request = new HttpRequestMessage(HttpMethod.Post, "https://api.wamessage.app/whatsapp/sendmessage/multi");
				request.Headers.Add("Authorization", "Bearer YOUR_API_TOKEN");
				var content = new MultipartFormDataContent();
				content.Add(new StringContent("YOUR_REG_ID"), "reg_id");
				// The number goes out with "+90" put in front, so callers pass it without the
				// country code.
				content.Add(new StringContent("+90"+ Numara + ""), "contacts");
				// A null Message throws here and comes back as a "HATA : " string.
				content.Add(new StringContent(Message.Trim()), "message");
				content.Add(new StringContent(""), "send_time");
				content.Add(new StringContent("1"), "send_speed");
				request.Content = content;
				using var response = await client.SendAsync(request);
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsStringAsync();
			}
			catch (Exception ex)
			{

				return "HATA : " + ex.Message;
			}
		}
	}
}
