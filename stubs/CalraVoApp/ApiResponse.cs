// Stand-in for the reply of CalraVo's sign-in service, which is not rebuilt here.
// Nothing signs in: GlobalVariable.LoginData stays null, so the subscription check refuses.
namespace CalraVoApp
{
    public class ApiResponse
    {
        public UserData User { get; set; }
        public StripeSubscriptionData StripeSubscription { get; set; }

        public class UserData
        {
            public string Email { get; set; }
        }

        public class StripeSubscriptionData
        {
            public string Status { get; set; }
        }
    }
}
