namespace atualizacao
{
    partial class frm_dados
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            button1 = new Button();
            label1 = new Label();
            label2 = new Label();
            txt_endereco = new TextBox();
            txt_site = new TextBox();
            label6 = new Label();
            ck_https = new CheckBox();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new Point(170, 200);
            button1.Name = "button1";
            button1.Size = new Size(123, 42);
            button1.TabIndex = 0;
            button1.Text = "Salvar";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Segoe UI", 16.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(56, 9);
            label1.Name = "label1";
            label1.Size = new Size(416, 38);
            label1.TabIndex = 1;
            label1.Text = "Digite os dados de configuração";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(75, 119);
            label2.Name = "label2";
            label2.Size = new Size(37, 20);
            label2.TabIndex = 2;
            label2.Text = "Site:";
            // 
            // txt_endereco
            // 
            txt_endereco.Location = new Point(118, 77);
            txt_endereco.Name = "txt_endereco";
            txt_endereco.Size = new Size(370, 27);
            txt_endereco.TabIndex = 7;
            // 
            // txt_site
            // 
            txt_site.Location = new Point(118, 119);
            txt_site.Name = "txt_site";
            txt_site.Size = new Size(370, 27);
            txt_site.TabIndex = 8;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(12, 80);
            label6.Name = "label6";
            label6.Size = new Size(100, 20);
            label6.TabIndex = 12;
            label6.Text = "Endereço API:";
            // 
            // ck_https
            // 
            ck_https.AutoSize = true;
            ck_https.Location = new Point(118, 161);
            ck_https.Name = "ck_https";
            ck_https.Size = new Size(258, 24);
            ck_https.TabIndex = 13;
            ck_https.Text = "Arquivo Configuration com HTTPS";
            ck_https.UseVisualStyleBackColor = true;
            // 
            // frm_dados
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(511, 270);
            Controls.Add(ck_https);
            Controls.Add(label6);
            Controls.Add(txt_site);
            Controls.Add(txt_endereco);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(button1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frm_dados";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Atualização";
            Load += frm_dados_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private Button button1;
        private Label label1;
        private Label label2;
        private TextBox txt_endereco;
        private TextBox txt_site;
        private Label label6;
        private CheckBox ck_https;
    }
}
