using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using LansaTra.AccpacAPI;

using CopyCompany.Properties;

namespace CopyCompany
{
	partial class License
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(License));
			this.txtLicensee = new System.Windows.Forms.TextBox();
			this.lblLicensee = new System.Windows.Forms.Label();
            this.txtActivationCode = new System.Windows.Forms.TextBox();
            this.lblActivationCode = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dateExpiry = new System.Windows.Forms.DateTimePicker();
            this.lblExpires = new System.Windows.Forms.Label();
            this.btnPurchase = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groProduct = new System.Windows.Forms.GroupBox();
            this.lblSystemManagerVersion = new System.Windows.Forms.Label();
            this.txtSystemManagerVersion = new System.Windows.Forms.TextBox();
            this.lblClientID = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.txtClientID = new System.Windows.Forms.TextBox();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.linkCompany = new System.Windows.Forms.LinkLabel();
            this.linkLatestFeatures = new System.Windows.Forms.LinkLabel();
            this.lblBuildNumber = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            this.groProduct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtLicensee
            // 
            this.txtLicensee.Location = new System.Drawing.Point(85, 245);
            this.txtLicensee.MaxLength = 60;
            this.txtLicensee.Name = "txtLicensee";
            this.txtLicensee.Size = new System.Drawing.Size(652, 20);
            this.txtLicensee.TabIndex = 4;
            // 
            // lblLicensee
            // 
            this.lblLicensee.AutoSize = true;
            this.lblLicensee.Location = new System.Drawing.Point(3, 248);
            this.lblLicensee.Name = "lblLicensee";
            this.lblLicensee.Size = new System.Drawing.Size(50, 13);
            this.lblLicensee.TabIndex = 3;
            this.lblLicensee.Text = "Licensee";
            // 
            // txtActivationCode
            // 
            this.txtActivationCode.Location = new System.Drawing.Point(85, 271);
            this.txtActivationCode.Name = "txtActivationCode";
            this.txtActivationCode.Size = new System.Drawing.Size(652, 20);
            this.txtActivationCode.TabIndex = 6;
            this.txtActivationCode.TextChanged += new System.EventHandler(this.txtActivationCode_TextChanged);
            this.txtActivationCode.Validating += new System.ComponentModel.CancelEventHandler(this.txtActivationCode_Validating);
            // 
            // lblActivationCode
            // 
            this.lblActivationCode.AutoSize = true;
            this.lblActivationCode.Location = new System.Drawing.Point(3, 274);
            this.lblActivationCode.Name = "lblActivationCode";
            this.lblActivationCode.Size = new System.Drawing.Size(44, 13);
            this.lblActivationCode.TabIndex = 5;
            this.lblActivationCode.Text = "License";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(102, 332);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 22);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCancel.Location = new System.Drawing.Point(645, 333);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 21);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dateExpiry
            // 
            this.dateExpiry.Enabled = false;
            this.dateExpiry.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateExpiry.Location = new System.Drawing.Point(85, 296);
            this.dateExpiry.Name = "dateExpiry";
            this.dateExpiry.Size = new System.Drawing.Size(85, 20);
            this.dateExpiry.TabIndex = 8;
            // 
            // lblExpires
            // 
            this.lblExpires.AutoSize = true;
            this.lblExpires.Location = new System.Drawing.Point(3, 303);
            this.lblExpires.Name = "lblExpires";
            this.lblExpires.Size = new System.Drawing.Size(61, 13);
            this.lblExpires.TabIndex = 7;
            this.lblExpires.Text = "Expiry Date";
            // 
            // btnPurchase
            // 
            this.btnPurchase.Location = new System.Drawing.Point(3, 332);
            this.btnPurchase.Name = "btnPurchase";
            this.btnPurchase.Size = new System.Drawing.Size(90, 22);
            this.btnPurchase.TabIndex = 9;
            this.btnPurchase.Text = "Purchase";
            this.btnPurchase.UseVisualStyleBackColor = true;
            this.btnPurchase.Click += new System.EventHandler(this.btnPurchase_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(734, 52);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(717, 36);
            this.label1.TabIndex = 0;
            this.label1.Text = "This product is licensed solely for use by employees of the licensee operating ou" +
                "t of a single business location. Unauthorized use is subject to civil and crimin" +
                "al prosecution in many jurisdictions.";
            // 
            // groProduct
            // 
            this.groProduct.Controls.Add(this.lblSystemManagerVersion);
            this.groProduct.Controls.Add(this.txtSystemManagerVersion);
            this.groProduct.Controls.Add(this.lblClientID);
            this.groProduct.Controls.Add(this.lblCompany);
            this.groProduct.Controls.Add(this.txtClientID);
            this.groProduct.Controls.Add(this.txtCompany);
            this.groProduct.Controls.Add(this.lblCopyright);
            this.groProduct.Controls.Add(this.linkCompany);
            this.groProduct.Controls.Add(this.linkLatestFeatures);
            this.groProduct.Controls.Add(this.lblBuildNumber);
            this.groProduct.Controls.Add(this.pictureBox1);
            this.groProduct.Location = new System.Drawing.Point(3, 60);
            this.groProduct.Name = "groProduct";
            this.groProduct.Size = new System.Drawing.Size(734, 179);
            this.groProduct.TabIndex = 12;
            this.groProduct.TabStop = false;
            this.groProduct.Text = "xProduct";
            // 
            // lblSystemManagerVersion
            // 
            this.lblSystemManagerVersion.AutoSize = true;
            this.lblSystemManagerVersion.Location = new System.Drawing.Point(125, 104);
            this.lblSystemManagerVersion.Name = "lblSystemManagerVersion";
            this.lblSystemManagerVersion.Size = new System.Drawing.Size(124, 13);
            this.lblSystemManagerVersion.TabIndex = 4;
            this.lblSystemManagerVersion.Text = "System Manager Version";
            // 
            // txtSystemManagerVersion
            // 
            this.txtSystemManagerVersion.BackColor = System.Drawing.SystemColors.Control;
            this.txtSystemManagerVersion.Location = new System.Drawing.Point(255, 101);
            this.txtSystemManagerVersion.MaxLength = 60;
            this.txtSystemManagerVersion.Name = "txtSystemManagerVersion";
            this.txtSystemManagerVersion.Size = new System.Drawing.Size(471, 20);
            this.txtSystemManagerVersion.TabIndex = 5;
            // 
            // lblClientID
            // 
            this.lblClientID.AutoSize = true;
            this.lblClientID.Location = new System.Drawing.Point(125, 155);
            this.lblClientID.Name = "lblClientID";
            this.lblClientID.Size = new System.Drawing.Size(47, 13);
            this.lblClientID.TabIndex = 8;
            this.lblClientID.Text = "Client ID";
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(125, 130);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(51, 13);
            this.lblCompany.TabIndex = 6;
            this.lblCompany.Text = "Company";
            // 
            // txtClientID
            // 
            this.txtClientID.Location = new System.Drawing.Point(255, 152);
            this.txtClientID.MaxLength = 60;
            this.txtClientID.Name = "txtClientID";
            this.txtClientID.ReadOnly = true;
            this.txtClientID.Size = new System.Drawing.Size(471, 20);
            this.txtClientID.TabIndex = 9;
            this.txtClientID.TabStop = false;
            // 
            // txtCompany
            // 
            this.txtCompany.BackColor = System.Drawing.SystemColors.Control;
            this.txtCompany.Location = new System.Drawing.Point(255, 126);
            this.txtCompany.MaxLength = 60;
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(471, 20);
            this.txtCompany.TabIndex = 7;
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Location = new System.Drawing.Point(125, 82);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(243, 13);
            this.lblCopyright.TabIndex = 3;
            this.lblCopyright.Text = "x© Contoso Software Inc.";
            // 
            // linkCompany
            // 
            this.linkCompany.AutoSize = true;
            this.linkCompany.Location = new System.Drawing.Point(125, 60);
            this.linkCompany.Name = "linkCompany";
            this.linkCompany.Size = new System.Drawing.Size(100, 13);
            this.linkCompany.TabIndex = 2;
            this.linkCompany.TabStop = true;
            this.linkCompany.Text = "Contoso Home Page";
            this.linkCompany.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCompany_LinkClicked);
            // 
            // linkLatestFeatures
            // 
            this.linkLatestFeatures.AutoSize = true;
            this.linkLatestFeatures.Location = new System.Drawing.Point(125, 38);
            this.linkLatestFeatures.Name = "linkLatestFeatures";
            this.linkLatestFeatures.Size = new System.Drawing.Size(85, 13);
            this.linkLatestFeatures.TabIndex = 1;
            this.linkLatestFeatures.TabStop = true;
            this.linkLatestFeatures.Text = "xLatest Features";
            this.linkLatestFeatures.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLatestFeatures_LinkClicked);
            // 
            // lblBuildNumber
            // 
            this.lblBuildNumber.AutoSize = true;
            this.lblBuildNumber.Location = new System.Drawing.Point(125, 19);
            this.lblBuildNumber.Name = "lblBuildNumber";
            this.lblBuildNumber.Size = new System.Drawing.Size(35, 13);
            this.lblBuildNumber.TabIndex = 0;
            this.lblBuildNumber.Text = "xBuild";
            this.lblBuildNumber.UseMnemonic = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(6, 19);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(113, 113);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // License
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(745, 358);
            this.Controls.Add(this.groProduct);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnPurchase);
            this.Controls.Add(this.lblExpires);
            this.Controls.Add(this.dateExpiry);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblActivationCode);
            this.Controls.Add(this.txtActivationCode);
            this.Controls.Add(this.lblLicensee);
            this.Controls.Add(this.txtLicensee);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "License";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Contoso License Information";
            this.Load += new System.EventHandler(this.License_Load);
            this.Shown += new System.EventHandler(this.License_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groProduct.ResumeLayout(false);
            this.groProduct.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

	    private TextBox txtLicensee;
		private Label lblLicensee;
	    private TextBox txtActivationCode;
	    private Label lblActivationCode;
        private Button btnOK;
        private Button btnCancel;
        private DateTimePicker dateExpiry;
        private Label lblExpires;
        private Button btnPurchase;
        private GroupBox groupBox1;
        private Label label1;
        private GroupBox groProduct;
        private Label lblCopyright;
        private LinkLabel linkLatestFeatures;
        private Label lblBuildNumber;
        private PictureBox pictureBox1;
        private Label lblSystemManagerVersion;
        private TextBox txtSystemManagerVersion;
        private Label lblClientID;
        private Label lblCompany;
        private TextBox txtClientID;
        private TextBox txtCompany;
        private LinkLabel linkCompany;
	}

}
