namespace PCLControllerAndroid {
    
    
    /// <summary>
    ///  リソースの参照を検出するために ReSharper によって使用される疑似クラス
    /// </summary>
    public partial class Resource {
        
        public class Color {
            
            // aapt resource value: 0x7F050100
            public static int ttt = 2131034368;
        }
        
        public class Id {
            
            // aapt resource value: 0x7F080100
            public static int loading_layout = 2131230976;

            // aapt resource value: 0x7F080101
            public static int loading_msg = 2131230977;
        }
        
        public class Layout {
            
            // aapt resource value: 0x7F0B0100
            public static int WaitingDialog = 2131427584;
        }
        
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        public class Xml {
            
            // aapt resource value: 0x7F0F0000
            public static int image_share_filepaths = 2131689472;

            // aapt resource value: 0x7F0F0001
            public static int xamarin_essentials_fileprovider_file_paths = 2131689473;

            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml() {
            }
        }
    }
}
