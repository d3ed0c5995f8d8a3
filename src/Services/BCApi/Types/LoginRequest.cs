/*
 * Login request body; AuthenticationMethod has no setter and is set to 0 in the constructor.
 */
namespace AlviRel.Services.BCApi.Types
{
    class LoginRequest
    {
        public LoginRequest()
        {
            AuthenticationMethod = 0;
        }

        public string UserName { get; set; }
        public string Password { get; set; }
        public int AuthenticationMethod { get;}
    }
}
