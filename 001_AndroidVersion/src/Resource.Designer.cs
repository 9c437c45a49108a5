#pragma warning disable 1591

namespace AndroidVersion
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}

		public partial class Drawable
		{
			// aapt resource value: 0x7f070000
			public const int checkbox_off = 2131165184;

			// aapt resource value: 0x7f070001
			public const int checkbox_on = 2131165185;

			// aapt resource value: 0x7f070002
			public const int femaleHere = 2131165186;

			// aapt resource value: 0x7f070003
			public const int femaleThere = 2131165187;

			// aapt resource value: 0x7f070004
			public const int flag_kr = 2131165188;

			// aapt resource value: 0x7f070005
			public const int flag_other = 2131165189;

			// aapt resource value: 0x7f070006
			public const int globalDefault = 2131165190;

			// aapt resource value: 0x7f070007
			public const int globalOff = 2131165191;

			// aapt resource value: 0x7f070008
			public const int icon_alert = 2131165192;

			// aapt resource value: 0x7f070009
			public const int icon_female = 2131165193;

			// aapt resource value: 0x7f07000a
			public const int icon_male = 2131165194;

			// aapt resource value: 0x7f07000b
			public const int icon_small_dokiservice = 2131165195;

			// aapt resource value: 0x7f07000c
			public const int icon_unknown = 2131165196;

			// aapt resource value: 0x7f07000d
			public const int maleHere = 2131165197;

			// aapt resource value: 0x7f07000e
			public const int maleThere = 2131165198;

			// aapt resource value: 0x7f07000f
			public const int option_female = 2131165199;

			// aapt resource value: 0x7f070010
			public const int option_male = 2131165200;

			// aapt resource value: 0x7f070011
			public const int flag_ko_kr = 2131165201;

			// aapt resource value: 0x7f070012
			public const int flag_ja_jp = 2131165202;

			// aapt resource value: 0x7f070013
			public const int flag_en_us = 2131165203;

			// aapt resource value: 0x7f070014
			public const int flag_th_th = 2131165204;

			// aapt resource value: 0x7f070015
			public const int flag_zh_hant_tw = 2131165205;

			// aapt resource value: 0x7f070016
			public const int flag_fr_fr = 2131165206;

			// aapt resource value: 0x7f070017
			public const int flag_ru_ru = 2131165207;

			// aapt resource value: 0x7f070018
			public const int flag_zh_hans_hk = 2131165208;

			// aapt resource value: 0x7f070019
			public const int flag_id_id = 2131165209;

			// aapt resource value: 0x7f07001a
			public const int flag_zh_hans_cn = 2131165210;

			// aapt resource value: 0x7f07001b
			public const int flag_fa_af = 2131165211;

			// aapt resource value: 0x7f07001c
			public const int flag_sq_al = 2131165212;

			// aapt resource value: 0x7f07001d
			public const int flag_ar_dz = 2131165213;

			// aapt resource value: 0x7f07001e
			public const int flag_en_as = 2131165214;

			// aapt resource value: 0x7f07001f
			public const int flag_pt_ao = 2131165215;

			// aapt resource value: 0x7f070020
			public const int flag_es_ar = 2131165216;

			// aapt resource value: 0x7f070021
			public const int flag_hy_am = 2131165217;

			// aapt resource value: 0x7f070022
			public const int flag_nl_aw = 2131165218;

			// aapt resource value: 0x7f070023
			public const int flag_en_au = 2131165219;

			// aapt resource value: 0x7f070024
			public const int flag_de_at = 2131165220;

			// aapt resource value: 0x7f070025
			public const int flag_az_cyrl_az = 2131165221;

			// aapt resource value: 0x7f070026
			public const int flag_ar_bh = 2131165222;

			// aapt resource value: 0x7f070027
			public const int flag_bn_bd = 2131165223;

			// aapt resource value: 0x7f070028
			public const int flag_en_bb = 2131165224;

			// aapt resource value: 0x7f070029
			public const int flag_be_by = 2131165225;

			// aapt resource value: 0x7f07002a
			public const int flag_nl_be = 2131165226;

			// aapt resource value: 0x7f07002b
			public const int flag_en_bz = 2131165227;

			// aapt resource value: 0x7f07002c
			public const int flag_fr_bj = 2131165228;

			// aapt resource value: 0x7f07002d
			public const int flag_en_bm = 2131165229;

			// aapt resource value: 0x7f07002e
			public const int flag_es_bo = 2131165230;

			// aapt resource value: 0x7f07002f
			public const int flag_bs_ba = 2131165231;

			// aapt resource value: 0x7f070030
			public const int flag_en_bw = 2131165232;

			// aapt resource value: 0x7f070031
			public const int flag_pt_br = 2131165233;

			// aapt resource value: 0x7f070032
			public const int flag_ms_bn = 2131165234;

			// aapt resource value: 0x7f070033
			public const int flag_bg_bg = 2131165235;

			// aapt resource value: 0x7f070034
			public const int flag_fr_bf = 2131165236;

			// aapt resource value: 0x7f070035
			public const int flag_my_mm = 2131165237;

			// aapt resource value: 0x7f070036
			public const int flag_fr_bi = 2131165238;

			// aapt resource value: 0x7f070037
			public const int flag_km_kh = 2131165239;

			// aapt resource value: 0x7f070038
			public const int flag_fr_cm = 2131165240;

			// aapt resource value: 0x7f070039
			public const int flag_en_ca = 2131165241;

			// aapt resource value: 0x7f07003a
			public const int flag_kea_cv = 2131165242;

			// aapt resource value: 0x7f07003b
			public const int flag_fr_cf = 2131165243;

			// aapt resource value: 0x7f07003c
			public const int flag_fr_td = 2131165244;

			// aapt resource value: 0x7f07003d
			public const int flag_es_cl = 2131165245;

			// aapt resource value: 0x7f07003e
			public const int flag_es_co = 2131165246;

			// aapt resource value: 0x7f07003f
			public const int flag_fr_km = 2131165247;

			// aapt resource value: 0x7f070040
			public const int flag_es_cr = 2131165248;

			// aapt resource value: 0x7f070041
			public const int flag_fr_ci = 2131165249;

			// aapt resource value: 0x7f070042
			public const int flag_hr_hr = 2131165250;

			// aapt resource value: 0x7f070043
			public const int flag_el_cy = 2131165251;

			// aapt resource value: 0x7f070044
			public const int flag_cs_cz = 2131165252;

			// aapt resource value: 0x7f070045
			public const int flag_fr_cd = 2131165253;

			// aapt resource value: 0x7f070046
			public const int flag_da_dk = 2131165254;

			// aapt resource value: 0x7f070047
			public const int flag_so_dj = 2131165255;

			// aapt resource value: 0x7f070048
			public const int flag_es_do = 2131165256;

			// aapt resource value: 0x7f070049
			public const int flag_es_ec = 2131165257;

			// aapt resource value: 0x7f07004a
			public const int flag_ar_eg = 2131165258;

			// aapt resource value: 0x7f07004b
			public const int flag_es_sv = 2131165259;

			// aapt resource value: 0x7f07004c
			public const int flag_es_gq = 2131165260;

			// aapt resource value: 0x7f07004d
			public const int flag_ti_er = 2131165261;

			// aapt resource value: 0x7f07004e
			public const int flag_et_ee = 2131165262;

			// aapt resource value: 0x7f07004f
			public const int flag_am_et = 2131165263;

			// aapt resource value: 0x7f070050
			public const int flag_fo_fo = 2131165264;

			// aapt resource value: 0x7f070051
			public const int flag_fi_fi = 2131165265;

			// aapt resource value: 0x7f070052
			public const int flag_fr_gf = 2131165266;

			// aapt resource value: 0x7f070053
			public const int flag_fr_ga = 2131165267;

			// aapt resource value: 0x7f070054
			public const int flag_ka_ge = 2131165268;

			// aapt resource value: 0x7f070055
			public const int flag_de_de = 2131165269;

			// aapt resource value: 0x7f070056
			public const int flag_ak_gh = 2131165270;

			// aapt resource value: 0x7f070057
			public const int flag_el_gr = 2131165271;

			// aapt resource value: 0x7f070058
			public const int flag_kl_gl = 2131165272;

			// aapt resource value: 0x7f070059
			public const int flag_fr_gp = 2131165273;

			// aapt resource value: 0x7f07005a
			public const int flag_en_gu = 2131165274;

			// aapt resource value: 0x7f07005b
			public const int flag_es_gt = 2131165275;

			// aapt resource value: 0x7f07005c
			public const int flag_fr_gn = 2131165276;

			// aapt resource value: 0x7f07005d
			public const int flag_pt_gw = 2131165277;

			// aapt resource value: 0x7f07005e
			public const int flag_en_gy = 2131165278;

			// aapt resource value: 0x7f07005f
			public const int flag_es_hn = 2131165279;

			// aapt resource value: 0x7f070060
			public const int flag_hu_hu = 2131165280;

			// aapt resource value: 0x7f070061
			public const int flag_is_is = 2131165281;

			// aapt resource value: 0x7f070062
			public const int flag_hi_in = 2131165282;

			// aapt resource value: 0x7f070063
			public const int flag_fa_ir = 2131165283;

			// aapt resource value: 0x7f070064
			public const int flag_ar_iq = 2131165284;

			// aapt resource value: 0x7f070065
			public const int flag_en_ie = 2131165285;

			// aapt resource value: 0x7f070066
			public const int flag_he_il = 2131165286;

			// aapt resource value: 0x7f070067
			public const int flag_it_it = 2131165287;

			// aapt resource value: 0x7f070068
			public const int flag_en_jm = 2131165288;

			// aapt resource value: 0x7f070069
			public const int flag_ar_jo = 2131165289;

			// aapt resource value: 0x7f07006a
			public const int flag_kk_cyrl_kz = 2131165290;

			// aapt resource value: 0x7f07006b
			public const int flag_dav_ke = 2131165291;

			// aapt resource value: 0x7f07006c
			public const int flag_ar_kw = 2131165292;

			// aapt resource value: 0x7f07006d
			public const int flag_lv_lv = 2131165293;

			// aapt resource value: 0x7f07006e
			public const int flag_ar_lb = 2131165294;

			// aapt resource value: 0x7f07006f
			public const int flag_ar_ly = 2131165295;

			// aapt resource value: 0x7f070070
			public const int flag_de_li = 2131165296;

			// aapt resource value: 0x7f070071
			public const int flag_lt_lt = 2131165297;

			// aapt resource value: 0x7f070072
			public const int flag_de_lu = 2131165298;

			// aapt resource value: 0x7f070073
			public const int flag_zh_hans_mo = 2131165299;

			// aapt resource value: 0x7f070074
			public const int flag_mk_mk = 2131165300;

			// aapt resource value: 0x7f070075
			public const int flag_fr_mg = 2131165301;

			// aapt resource value: 0x7f070076
			public const int flag_ms_my = 2131165302;

			// aapt resource value: 0x7f070077
			public const int flag_fr_ml = 2131165303;

			// aapt resource value: 0x7f070078
			public const int flag_en_mt = 2131165304;

			// aapt resource value: 0x7f070079
			public const int flag_en_mh = 2131165305;

			// aapt resource value: 0x7f07007a
			public const int flag_fr_mq = 2131165306;

			// aapt resource value: 0x7f07007b
			public const int flag_en_mu = 2131165307;

			// aapt resource value: 0x7f07007c
			public const int flag_fr_yt = 2131165308;

			// aapt resource value: 0x7f07007d
			public const int flag_es_mx = 2131165309;

			// aapt resource value: 0x7f07007e
			public const int flag_ro_md = 2131165310;

			// aapt resource value: 0x7f07007f
			public const int flag_fr_mc = 2131165311;

			// aapt resource value: 0x7f070080
			public const int flag_sr_cyrl_me = 2131165312;

			// aapt resource value: 0x7f070081
			public const int flag_ar_ma = 2131165313;

			// aapt resource value: 0x7f070082
			public const int flag_pt_mz = 2131165314;

			// aapt resource value: 0x7f070083
			public const int flag_af_na = 2131165315;

			// aapt resource value: 0x7f070084
			public const int flag_ne_np = 2131165316;

			// aapt resource value: 0x7f070085
			public const int flag_nl_nl = 2131165317;

			// aapt resource value: 0x7f070086
			public const int flag_en_nz = 2131165318;

			// aapt resource value: 0x7f070087
			public const int flag_es_ni = 2131165319;

			// aapt resource value: 0x7f070088
			public const int flag_fr_ne = 2131165320;

			// aapt resource value: 0x7f070089
			public const int flag_ha_latn_ng = 2131165321;

			// aapt resource value: 0x7f07008a
			public const int flag_en_mp = 2131165322;

			// aapt resource value: 0x7f07008b
			public const int flag_nb_no = 2131165323;

			// aapt resource value: 0x7f07008c
			public const int flag_ar_om = 2131165324;

			// aapt resource value: 0x7f07008d
			public const int flag_pa_arab_pk = 2131165325;

			// aapt resource value: 0x7f07008e
			public const int flag_es_pa = 2131165326;

			// aapt resource value: 0x7f07008f
			public const int flag_es_py = 2131165327;

			// aapt resource value: 0x7f070090
			public const int flag_es_pe = 2131165328;

			// aapt resource value: 0x7f070091
			public const int flag_en_ph = 2131165329;

			// aapt resource value: 0x7f070092
			public const int flag_pl_pl = 2131165330;

			// aapt resource value: 0x7f070093
			public const int flag_pt_pt = 2131165331;

			// aapt resource value: 0x7f070094
			public const int flag_es_pr = 2131165332;

			// aapt resource value: 0x7f070095
			public const int flag_ar_qa = 2131165333;

			// aapt resource value: 0x7f070096
			public const int flag_fr_cg = 2131165334;

			// aapt resource value: 0x7f070097
			public const int flag_fr_re = 2131165335;

			// aapt resource value: 0x7f070098
			public const int flag_ro_ro = 2131165336;

			// aapt resource value: 0x7f070099
			public const int flag_fr_rw = 2131165337;

			// aapt resource value: 0x7f07009a
			public const int flag_fr_bl = 2131165338;

			// aapt resource value: 0x7f07009b
			public const int flag_fr_mf = 2131165339;

			// aapt resource value: 0x7f07009c
			public const int flag_pt_st = 2131165340;

			// aapt resource value: 0x7f07009d
			public const int flag_ar_sa = 2131165341;

			// aapt resource value: 0x7f07009e
			public const int flag_dyo_sn = 2131165342;

			// aapt resource value: 0x7f07009f
			public const int flag_sr_cyrl_rs = 2131165343;

			// aapt resource value: 0x7f0700a0
			public const int flag_zh_hans_sg = 2131165344;

			// aapt resource value: 0x7f0700a1
			public const int flag_sk_sk = 2131165345;

			// aapt resource value: 0x7f0700a2
			public const int flag_sl_si = 2131165346;

			// aapt resource value: 0x7f0700a3
			public const int flag_so_so = 2131165347;

			// aapt resource value: 0x7f0700a4
			public const int flag_af_za = 2131165348;

			// aapt resource value: 0x7f0700a5
			public const int flag_es_es = 2131165349;

			// aapt resource value: 0x7f0700a6
			public const int flag_si_lk = 2131165350;

			// aapt resource value: 0x7f0700a7
			public const int flag_nus_sd = 2131165351;

			// aapt resource value: 0x7f0700a8
			public const int flag_sv_se = 2131165352;

			// aapt resource value: 0x7f0700a9
			public const int flag_de_ch = 2131165353;

			// aapt resource value: 0x7f0700aa
			public const int flag_ar_sy = 2131165354;

			// aapt resource value: 0x7f0700ab
			public const int flag_sw_tz = 2131165355;

			// aapt resource value: 0x7f0700ac
			public const int flag_fr_tg = 2131165356;

			// aapt resource value: 0x7f0700ad
			public const int flag_to_to = 2131165357;

			// aapt resource value: 0x7f0700ae
			public const int flag_en_tt = 2131165358;

			// aapt resource value: 0x7f0700af
			public const int flag_ar_tn = 2131165359;

			// aapt resource value: 0x7f0700b0
			public const int flag_tr_tr = 2131165360;

			// aapt resource value: 0x7f0700b1
			public const int flag_en_vi = 2131165361;

			// aapt resource value: 0x7f0700b2
			public const int flag_cgg_ug = 2131165362;

			// aapt resource value: 0x7f0700b3
			public const int flag_ru_ua = 2131165363;

			// aapt resource value: 0x7f0700b4
			public const int flag_ar_ae = 2131165364;

			// aapt resource value: 0x7f0700b5
			public const int flag_en_gb = 2131165365;

			// aapt resource value: 0x7f0700b6
			public const int flag_es_uy = 2131165366;

			// aapt resource value: 0x7f0700b7
			public const int flag_uz_cyrl_uz = 2131165367;

			// aapt resource value: 0x7f0700b8
			public const int flag_es_ve = 2131165368;

			// aapt resource value: 0x7f0700b9
			public const int flag_vi_vn = 2131165369;

			// aapt resource value: 0x7f0700ba
			public const int flag_ar_ye = 2131165370;

			// aapt resource value: 0x7f0700bb
			public const int flag_bem_zm = 2131165371;

			// aapt resource value: 0x7f0700bc
			public const int flag_nd_zw = 2131165372;
		}

		public partial class Id
		{
			// aapt resource value: 0x7f080000
			public const int DDPS2_AgreeButton = 2131230720;

			// aapt resource value: 0x7f080001
			public const int DDPS2_Copy = 2131230721;

			// aapt resource value: 0x7f080002
			public const int DDPS2_Delete = 2131230722;

			// aapt resource value: 0x7f080003
			public const int DDPS2_EULA = 2131230723;

			// aapt resource value: 0x7f080004
			public const int DDPS2_EULA_Detail = 2131230724;

			// aapt resource value: 0x7f080005
			public const int DDPS2_EmptyText = 2131230725;

			// aapt resource value: 0x7f080006
			public const int DDPS2_Female = 2131230726;

			// aapt resource value: 0x7f080007
			public const int DDPS2_Image = 2131230727;

			// aapt resource value: 0x7f080008
			public const int DDPS2_Login = 2131230728;

			// aapt resource value: 0x7f080009
			public const int DDPS2_Login_Detail = 2131230729;

			// aapt resource value: 0x7f08000a
			public const int DDPS2_MainMenu_ReadPost = 2131230730;

			// aapt resource value: 0x7f08000b
			public const int DDPS2_MainMenu_SendLocal = 2131230731;

			// aapt resource value: 0x7f08000c
			public const int DDPS2_MainMenu_SendWorld = 2131230732;

			// aapt resource value: 0x7f08000d
			public const int DDPS2_Male = 2131230733;

			// aapt resource value: 0x7f08000e
			public const int DDPS2_PhotoButton = 2131230734;

			// aapt resource value: 0x7f08000f
			public const int DDPS2_Postbox = 2131230735;

			// aapt resource value: 0x7f080010
			public const int DDPS2_PrivacyPolicy = 2131230736;

			// aapt resource value: 0x7f080011
			public const int DDPS2_PrivacyPolicy_Detail = 2131230737;

			// aapt resource value: 0x7f080012
			public const int DDPS2_Reply = 2131230738;

			// aapt resource value: 0x7f080013
			public const int DDPS2_Report = 2131230739;

			// aapt resource value: 0x7f080014
			public const int DDPS2_SendPost = 2131230740;

			// aapt resource value: 0x7f080015
			public const int DDPS2_Share = 2131230741;

			// aapt resource value: 0x7f080016
			public const int DDPS2_Start = 2131230742;

			// aapt resource value: 0x7f080017
			public const int DDPS2_Start_Detail = 2131230743;

			// aapt resource value: 0x7f080018
			public const int DDPS2_SubText = 2131230744;

			// aapt resource value: 0x7f080019
			public const int DDPS2_TermsOfUse = 2131230745;

			// aapt resource value: 0x7f08001a
			public const int DDPS2_TermsOfUse_Detail = 2131230746;

			// aapt resource value: 0x7f08001b
			public const int DDPS2_Text = 2131230747;

			// aapt resource value: 0x7f08001c
			public const int DDPS2_Text2 = 2131230748;

			// aapt resource value: 0x7f08001d
			public const int DDPS2_Text3 = 2131230749;

			// aapt resource value: 0x7f08001e
			public const int DDPS2_Translate = 2131230750;

			// aapt resource value: 0x7f08001f
			public const int InputText = 2131230751;

			// aapt resource value: 0x7f080020
			public const int NavigationBar = 2131230752;

			// aapt resource value: 0x7f080021
			public const int XButton = 2131230753;

			// aapt resource value: 0x7f080022
			public const int bannerLayout = 2131230754;

			// aapt resource value: 0x7f080023
			public const int contentView = 2131230755;

			// aapt resource value: 0x7f080024
			public const int dateView = 2131230756;

			// aapt resource value: 0x7f080025
			public const int edittext_number_refresher = 2131230757;

			// aapt resource value: 0x7f080026
			public const int emptyView = 2131230758;

			// aapt resource value: 0x7f080027
			public const int flagView = 2131230759;

			// aapt resource value: 0x7f080028
			public const int fromView = 2131230760;

			// aapt resource value: 0x7f080029
			public const int genderView = 2131230761;

			// aapt resource value: 0x7f08002a
			public const int input = 2131230762;

			// aapt resource value: 0x7f08002b
			public const int leftButton = 2131230763;

			// aapt resource value: 0x7f08002c
			public const int leftButton_image = 2131230764;

			// aapt resource value: 0x7f08002d
			public const int listView = 2131230765;

			// aapt resource value: 0x7f08002e
			public const int mainImage = 2131230766;

			// aapt resource value: 0x7f08002f
			public const int menuFrame = 2131230767;

			// aapt resource value: 0x7f080030
			public const int navigationBar = 2131230768;

			// aapt resource value: 0x7f080031
			public const int pagebar = 2131230769;

			// aapt resource value: 0x7f080032
			public const int photoView = 2131230770;

			// aapt resource value: 0x7f080033
			public const int pictureView = 2131230771;

			// aapt resource value: 0x7f080034
			public const int position_view = 2131230772;

			// aapt resource value: 0x7f080035
			public const int rightButton = 2131230773;

			// aapt resource value: 0x7f080036
			public const int rightButton_image = 2131230774;

			// aapt resource value: 0x7f080037
			public const int screenTitle_text = 2131230775;

			// aapt resource value: 0x7f080038
			public const int toAnyButton = 2131230776;

			// aapt resource value: 0x7f080039
			public const int toFemaleButton = 2131230777;

			// aapt resource value: 0x7f08003a
			public const int toMaleButton = 2131230778;

			// aapt resource value: 0x7f08003b
			public const int webView = 2131230779;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7f0b0000
			public const int LanguageCell = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int LocaleCell = 2131427329;

			// aapt resource value: 0x7f0b0002
			public const int MainMenu = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int NavigationBar = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int OptionChecker = 2131427332;

			// aapt resource value: 0x7f0b0005
			public const int OptionHeader = 2131427333;

			// aapt resource value: 0x7f0b0006
			public const int PostFriendCell = 2131427334;

			// aapt resource value: 0x7f0b0007
			public const int PostMyCell = 2131427335;

			// aapt resource value: 0x7f0b0008
			public const int activity_main = 2131427336;

			// aapt resource value: 0x7f0b0009
			public const int activity_newOrLogin = 2131427337;

			// aapt resource value: 0x7f0b000a
			public const int activity_oauth = 2131427338;

			// aapt resource value: 0x7f0b000b
			public const int activity_photo = 2131427339;

			// aapt resource value: 0x7f0b000c
			public const int activity_reply = 2131427340;

			// aapt resource value: 0x7f0b000d
			public const int activity_write = 2131427341;

			// aapt resource value: 0x7f0b000e
			public const int agree = 2131427342;

			// aapt resource value: 0x7f0b000f
			public const int captcha = 2131427343;

			// aapt resource value: 0x7f0b0010
			public const int contact = 2131427344;

			// aapt resource value: 0x7f0b0011
			public const int country = 2131427345;

			// aapt resource value: 0x7f0b0012
			public const int gender = 2131427346;

			// aapt resource value: 0x7f0b0013
			public const int option_fragment = 2131427347;

			// aapt resource value: 0x7f0b0014
			public const int read_post_fragment = 2131427348;
		}

		public partial class Raw
		{
			// aapt resource value: 0x7f100000
			public const int click = 2131755008;

			// aapt resource value: 0x7f100001
			public const int delete = 2131755009;

			// aapt resource value: 0x7f100002
			public const int new_alarm = 2131755010;

			// aapt resource value: 0x7f100003
			public const int push_pop = 2131755011;

			// aapt resource value: 0x7f100004
			public const int send = 2131755012;
		}

		public partial class String
		{
			// aapt resource value: 0x7f110000
			public const int app_name = 2131820544;

			// aapt resource value: 0x7f110001
			public const int noti_word = 2131820545;
		}

		public partial class Style
		{
			// aapt resource value: 0x7f130000
			public const int Theme_Splash = 2131951616;

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}

		public partial class Styleable {
			private Styleable() {
			}
		}

		public partial class Xml {
			// aapt resource value: 0x7f120000
			public const int file_provider_path = 2131886080;

			// aapt resource value: 0x7f120001
			public const int image_share_filepaths = 2131886081;

			// aapt resource value: 0x7f120002
			public const int network_security_config = 2131886082;

			// aapt resource value: 0x7f120003
			public const int xamarin_essentials_fileprovider_file_paths = 2131886083;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
