using System.Collections.Generic;

/// <summary>
/// The labels in English ("EN") and Vietnamese ("VI"), by key; English until a language is set.
/// </summary>
public static class LocalizationText {
	static string _language = "EN";

	static readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>> {
		{ "EN", new Dictionary<string, string> {
			{ "lbretry", "Retry" },
			{ "lbrewardbox", "Reward box" },
			{ "lblanguage", "Language" },
			{ "lbgetready", "Get ready" },
			{ "lbyouget", "You get" },
			{ "lbrewardinfomation", "Reward information" },
			{ "lbname", "Name" },
			{ "lbaddress", "Address" },
			{ "lbphonenumber", "Phone number" },
			{ "lbsummit", "Submit" },
			{ "lbskip", "Skip" },
			{ "lbrewardinfomationnote", "Fill in where we should send your reward." },
			{ "lbrewardinfomationnote2", "Name and address are required." },
			{ "lbcongratulation", "Congratulations!" },
			{ "lbgetit", "Get it" },
			{ "lbspecialgift", "SPECIAL GIFT" }
		} },
		{ "VI", new Dictionary<string, string> {
			{ "lbretry", "Chơi lại" },
			{ "lbrewardbox", "Hộp quà" },
			{ "lblanguage", "Ngôn ngữ" },
			{ "lbgetready", "Sẵn sàng" },
			{ "lbyouget", "Bạn nhận được" },
			{ "lbrewardinfomation", "Thông tin nhận thưởng" },
			{ "lbname", "Họ tên" },
			{ "lbaddress", "Địa chỉ" },
			{ "lbphonenumber", "Số điện thoại" },
			{ "lbsummit", "Gửi" },
			{ "lbskip", "Bỏ qua" },
			{ "lbrewardinfomationnote", "Hãy điền nơi chúng tôi gửi phần thưởng cho bạn." },
			{ "lbrewardinfomationnote2", "Họ tên và địa chỉ là bắt buộc." },
			{ "lbcongratulation", "Chúc mừng!" },
			{ "lbgetit", "Nhận" },
			{ "lbspecialgift", "QUÀ ĐẶC BIỆT" }
		} }
	};

	public static void SetLanguage(string language) {
		_language = language;
	}

	public static string GetLanguage() {
		return _language;
	}

	public static string GetText(string key) {
		return _texts[_language][key];
	}
}
