/*
 * Non-sealed base holding the send outcome flag and result text, extended by ContactUsModelDto.
 */
namespace DalvoZo.Core.ApiClient.Dtos.Common
{
    public record ContactUsResultModelDto : ModelDto
    {
        public bool SuccessfullySent { get; set; }
        public string Result { get; set; }
    }
}
