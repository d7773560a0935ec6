-- 离线订单库（SQL Server），DBOperate.ConfirmPrintCode 读取
CREATE TABLE print_order (
    order_id INT PRIMARY KEY,
    order_sn NVARCHAR(64) NOT NULL DEFAULT '',
    pay_sn NVARCHAR(64) NOT NULL DEFAULT '',
    goods_amount REAL NOT NULL DEFAULT 0,
    order_amount REAL NOT NULL DEFAULT 0,
    order_state INT NOT NULL DEFAULT 0
);
CREATE TABLE print_upload (
    id INT PRIMARY KEY,
    order_id INT NOT NULL REFERENCES print_order(order_id),
    filename NVARCHAR(255) NOT NULL DEFAULT '',
    filetitle NVARCHAR(255) NOT NULL DEFAULT '',
    fileurl NVARCHAR(1024) NOT NULL DEFAULT '',
    filetype NVARCHAR(16) NOT NULL DEFAULT '',
    filepages INT NOT NULL DEFAULT 0,
    filesizes INT NOT NULL DEFAULT 0,
    print_code NVARCHAR(64) NOT NULL DEFAULT '',
    print_state INT NOT NULL DEFAULT 0,
    print_money REAL NOT NULL DEFAULT 0,
    dm_orientation INT NOT NULL DEFAULT 0,
    dm_paper_size INT NOT NULL DEFAULT 9,
    dm_copies INT NOT NULL DEFAULT 1,
    dm_color INT NOT NULL DEFAULT 1,
    dm_duplex INT NOT NULL DEFAULT 1,
    print_pages INT NOT NULL DEFAULT 0,
    multifile_id NVARCHAR(64) NOT NULL DEFAULT '0',
    print_ranges NVARCHAR(64) NOT NULL DEFAULT ''
);
