namespace Grid_API.BusinessLayer.MRISService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://ws.mris.com/mrisTypes")]
    public partial class VirtualTours : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string mediaKeyField;
        
        private string virtualTourURLField;
        
        private System.DateTime createdTimestampField;
        
        private System.DateTime modifiedTimestampField;
        
        private string vendorIDField;
        
        private string vendorNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public string MediaKey {
            get {
                return this.mediaKeyField;
            }
            set {
                this.mediaKeyField = value;
                this.RaisePropertyChanged("MediaKey");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string VirtualTourURL {
            get {
                return this.virtualTourURLField;
            }
            set {
                this.virtualTourURLField = value;
                this.RaisePropertyChanged("VirtualTourURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public System.DateTime CreatedTimestamp {
            get {
                return this.createdTimestampField;
            }
            set {
                this.createdTimestampField = value;
                this.RaisePropertyChanged("CreatedTimestamp");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=3)]
        public System.DateTime ModifiedTimestamp {
            get {
                return this.modifiedTimestampField;
            }
            set {
                this.modifiedTimestampField = value;
                this.RaisePropertyChanged("ModifiedTimestamp");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=4)]
        public string VendorID {
            get {
                return this.vendorIDField;
            }
            set {
                this.vendorIDField = value;
                this.RaisePropertyChanged("VendorID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=5)]
        public string VendorName {
            get {
                return this.vendorNameField;
            }
            set {
                this.vendorNameField = value;
                this.RaisePropertyChanged("VendorName");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://ws.mris.com/mrisTypes")]
    public partial class VirtualTourResponseType : object, System.ComponentModel.INotifyPropertyChanged {
        
        private bool virtualToursResultField;
        
        private string virtualToursMessageField;
        
        private VirtualTours[] virtualTourField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=0)]
        public bool VirtualToursResult {
            get {
                return this.virtualToursResultField;
            }
            set {
                this.virtualToursResultField = value;
                this.RaisePropertyChanged("VirtualToursResult");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=1)]
        public string VirtualToursMessage {
            get {
                return this.virtualToursMessageField;
            }
            set {
                this.virtualToursMessageField = value;
                this.RaisePropertyChanged("VirtualToursMessage");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("VirtualTour", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, Order=2)]
        public VirtualTours[] VirtualTour {
            get {
                return this.virtualTourField;
            }
            set {
                this.virtualTourField = value;
                this.RaisePropertyChanged("VirtualTour");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
