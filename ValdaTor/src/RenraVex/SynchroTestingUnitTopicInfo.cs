using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex {
	/// <summary>
	/// 习题信息模型
	/// </summary>
	public class SynchroTestingUnitTopicInfo {
		/// <summary>
		/// 书籍 ID
		/// </summary>
		[JsonProperty(PropertyName = "bookid", NullValueHandling = NullValueHandling.Ignore)]
		public int BookId { get; set; }

		/// <summary>
		/// 单元 ID
		/// </summary>
		[JsonProperty(PropertyName = "unitid", NullValueHandling = NullValueHandling.Ignore)]
		public int UnitId { get; set; }

		/// <summary>
		/// 子单元 ID
		/// </summary>
		[JsonProperty(PropertyName = "sunitid", NullValueHandling = NullValueHandling.Ignore)]
		public int SubUnitId { get; set; }

		/// <summary>
		/// 习题 ID
		/// </summary>
		[JsonProperty(PropertyName = "listid", NullValueHandling = NullValueHandling.Ignore)]
		public int ListId { get; set; }

		/// <summary>
		/// 题目的 ID
		/// </summary>
		[JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
		public int TopicId { get; set; }

		/// <summary>
		/// 习题父级题目 ID
		/// </summary>
		[JsonProperty(PropertyName = "parent_qid", NullValueHandling = NullValueHandling.Ignore)]
		public int QuestionPId { get; set; }

		/// <summary>
		/// 年级
		/// </summary>
		[JsonProperty(PropertyName = "class_grade", NullValueHandling = NullValueHandling.Ignore)]
		public int ClassGrade { get; set; }

		/// <summary>
		/// 知识点 ID
		/// </summary>
		[JsonProperty(PropertyName = "catid", NullValueHandling = NullValueHandling.Ignore)]
		public int KnowledgeId { get; set; }

		/// <summary>
		/// 知识点
		/// </summary>
		[JsonProperty(PropertyName = "catname", NullValueHandling = NullValueHandling.Ignore)]
		public string KnowledgeName { get; set; }

		/// <summary>
		/// 题干说明
		/// </summary>
		[JsonProperty(PropertyName = "question")]
		public string QuestionText { get; set; }
		
		/// <summary>
		/// 题目读音
		/// </summary>
		[JsonProperty(PropertyName = "question_read")]
		public string QuestionReadText { get; set; }

		/// <summary>
		/// 题干说明 Copy
		/// </summary>
		[JsonProperty(PropertyName = "question_desc")]
		public string QuestionDesc { get; set; }

		/// <summary>
		/// 图片
		/// </summary>
		[JsonProperty(PropertyName = "picture")]
		public string QuestionPicture { get; set; }

		/// <summary>
		/// 题干音频 ID
		/// </summary>
		[JsonProperty(PropertyName = "voiceid")]
		public string QuestionVoiceId { get; set; }

		/// <summary>
		/// 选项 A
		/// </summary>
		[JsonProperty(PropertyName = "option1")]
		public string OptionOneText { get; set; }

		/// <summary>
		/// 选项 B
		/// </summary>
		[JsonProperty(PropertyName = "option2")]
		public string OptionTwoText { get; set; }

		/// <summary>
		/// 选项 C
		/// </summary>
		[JsonProperty(PropertyName = "option3")]
		public string OptionThreeText { get; set; }

		/// <summary>
		/// 选项 D
		/// </summary>
		[JsonProperty(PropertyName = "option4")]
		public string OptionFourText { get; set; }

		/// <summary>
		/// 标准答案
		/// </summary>
		[JsonProperty(PropertyName = "answer")]
		public string AnswerText { get; set; }

		/// <summary>
		/// 解析
		/// </summary>
		[JsonProperty(PropertyName = "analyze")]
		public string AnalyzeText { get; set; }

		/// <summary>
		/// 翻译
		/// </summary>
		[JsonProperty(PropertyName = "translate")]
		public string TranslateText { get; set; }
		
		/// <summary>
		/// 题目 是否推荐
		/// </summary>
		[JsonProperty(PropertyName = "recommand", NullValueHandling = NullValueHandling.Ignore)]
		public int TopicIsRecommand { get; set; }

		/// <summary>
		/// 题目数量
		/// </summary>
		[JsonProperty(PropertyName = "grade", NullValueHandling = NullValueHandling.Ignore)]
		public int TopicCount { get; set; }

		/// <summary>
		/// 题目 类型
		/// </summary>
		[JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
		public int TopicType { get; set; }

		/// <summary>
		/// 是否有图
		/// </summary>
		[JsonProperty(PropertyName = "is_picture", NullValueHandling = NullValueHandling.Ignore)]
		public int IsPicture { get; set; }

		/// <summary>
		/// 是否有音频
		/// </summary>
		[JsonProperty(PropertyName = "is_listen", NullValueHandling = NullValueHandling.Ignore)]
		public int IsListen { get; set; }

		/// <summary>
		/// 音频地址
		/// </summary>
		[JsonProperty(PropertyName = "voice_url")]
		public string VoiceUrl { get; set; }

		/// <summary>
		/// 是否是连词题
		/// </summary>
		[JsonProperty(PropertyName = "ligature_type", NullValueHandling = NullValueHandling.Ignore)]
		public int LigatureType { get; set; }

		/// <summary>
		/// 开始时间
		/// </summary>
		[JsonProperty(PropertyName = "start", NullValueHandling = NullValueHandling.Ignore)]
		public int StartTime { get; set; }

		/// <summary>
		/// 结束时间
		/// </summary>
		[JsonProperty(PropertyName = "end", NullValueHandling = NullValueHandling.Ignore)]
		public int EndTime { get; set; }

		/// <summary>
		/// 选项 (注意这里如果无选项会返回 "" 故反序列化失败)
		/// </summary>
		[JsonProperty(PropertyName = "option")]
		public List<string> OptionList { get; set; }

		/// <summary>
		/// 不是 PK题目 不参与PK题,但可以在答题历史看到 0:参加 1:不参与
		/// </summary>
		[JsonProperty(PropertyName = "no_pk", NullValueHandling = NullValueHandling.Ignore)]
		public int IsNoPK { get; set; }

		/// <summary>
		/// 英文 HTML
		/// </summary>
		[JsonProperty(PropertyName = "format_en")]
		public string FormatEN { get; set; }

		/// <summary>
		/// 中文 HTML
		/// </summary>
		[JsonProperty(PropertyName = "format_cn")]
		public string FormatCN { get; set; }

		/// <summary>
		/// 是否加分
		/// </summary>
		[JsonProperty(PropertyName = "flag", NullValueHandling = NullValueHandling.Ignore)]
		public int Flag { get; set; }
	}
}
