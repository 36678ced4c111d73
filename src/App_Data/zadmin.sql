-- Schema and seed of the z-admin panel's SQLite database. The data layer creates zadmin.db from
-- this file when the database file is missing.

CREATE TABLE roles (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    allow TEXT NOT NULL DEFAULT ''
);

CREATE TABLE logins (
    id INTEGER PRIMARY KEY,
    username TEXT NOT NULL UNIQUE,
    password TEXT NOT NULL,
    role INTEGER REFERENCES roles(id),
    disabled BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE configuration (
    key TEXT PRIMARY KEY,
    value TEXT NOT NULL DEFAULT ''
);

CREATE TABLE columns (
    id INTEGER PRIMARY KEY,
    description TEXT NOT NULL
);

CREATE TABLE articles_lists (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    leading INTEGER,
    intro INTEGER,
    columns INTEGER,
    links INTEGER,
    categories TEXT,
    ordering TEXT,
    spaging BOOLEAN,
    spaging_results BOOLEAN,
    stitle BOOLEAN,
    sclickable BOOLEAN,
    sauthor BOOLEAN,
    sdate BOOLEAN,
    shits BOOLEAN,
    hits_text TEXT,
    sreadmore BOOLEAN,
    readmore_text TEXT
);

CREATE TABLE contacts_categories (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE contacts_lists (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    category INTEGER,
    sort INTEGER,
    sort2 INTEGER,
    sort3 INTEGER,
    nameclick BOOLEAN,
    paging BOOLEAN,
    pagingresults BOOLEAN,
    cpp INTEGER,
    columns INTEGER,
    detail BOOLEAN,
    detailtext TEXT,
    visibles TEXT
);

CREATE TABLE extenders (
    id INTEGER PRIMARY KEY,
    title TEXT NOT NULL,
    description TEXT,
    disabled BOOLEAN NOT NULL DEFAULT 0,
    ascx TEXT NOT NULL
);

CREATE TABLE galleries (
    name TEXT PRIMARY KEY,
    images TEXT NOT NULL DEFAULT ''
);

CREATE TABLE modules (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL,
    description TEXT,
    filename TEXT NOT NULL,
    propertydata TEXT
);

CREATE TABLE weblinks (
    id INTEGER PRIMARY KEY,
    title TEXT NOT NULL,
    url TEXT NOT NULL,
    active BOOLEAN,
    order_id INTEGER,
    ccount INTEGER NOT NULL DEFAULT 0,
    description TEXT,
    thumbnail TEXT
);

CREATE TABLE webgroups (
    id INTEGER PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE webusers (
    username TEXT PRIMARY KEY,
    password TEXT NOT NULL,
    email TEXT NOT NULL,
    first TEXT,
    last TEXT,
    group_id INTEGER NOT NULL DEFAULT 0,
    created DATETIME,
    disabled BOOLEAN,
    comment TEXT
);

INSERT INTO roles (id, name, allow) VALUES
    (1, 'Administrator', 'articleslist;contactlists;extenders;extender;galleries;mailsettings;modules;weblinks;webusers');

-- Change this password after the first login.
INSERT INTO logins (username, password, role, disabled) VALUES ('admin', 'admin', 1, 0);

INSERT INTO configuration (key, value) VALUES
    ('mail_addr', ''), ('mail_server', ''), ('mail_user', ''), ('mail_password', '');
