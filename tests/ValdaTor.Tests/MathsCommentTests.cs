using System.Linq;
using System.Threading.Tasks;
using RaldaVel;
using RenraVex;
using Xunit;

namespace ValdaTor.Tests
{
    // Course comments (job 39) against the backend stand-in.
    [Collection("ApiServer")]
    public class MathsCommentTests
    {
        private readonly ApiServerFixture api;

        public MathsCommentTests(ApiServerFixture api) => this.api = api;

        [Fact]
        public async Task Comment_RepliedPraisedAndDeleted()
        {
            await api.Login();
            var id = (await CourseService.ServiceInstance.WriteCommentRequestSubmit(new CommentRequestInfo { Content = "clear lesson", NickName = "demo", CommentTarget = 77, CommentType = (int)CommentType.MathsCourse })).Data.CommentId;
            var reply = (await CourseService.ServiceInstance.ReplyCommentRequestSubmit(id, "demo", "thanks")).Data;
            // Passing the first reply's ReplyId makes this a reply to that reply, addressed to its
            // author demo.
            var answer = (await CourseService.ServiceInstance.ReplyCommentRequestSubmit(id, "demo", "welcome", reply.ReplyId, false)).Data;
            Assert.Equal("demo", answer.TouserName);
            Assert.Equal(1, await CourseService.ServiceInstance.PraiseCommentRequestSubmit(id));

            var listed = (await CourseService.ServiceInstance.GetCourseCommentList(77, (int)CommentType.MathsCourse, 1)).Data.Single();
            Assert.Equal(new[] { "thanks", "welcome" }, listed.ReplyList.Select(r => r.Content));
            Assert.Equal((1, 1), (listed.PraiseCount, listed.IsPraise));

            Assert.True(await CourseService.ServiceInstance.DeleteCommentInfo(id));
            // After the delete, target 77 has no comments at all.
            Assert.Empty((await CourseService.ServiceInstance.GetCourseCommentList(77, (int)CommentType.MathsCourse, 1)).Data);
        }
    }
}
